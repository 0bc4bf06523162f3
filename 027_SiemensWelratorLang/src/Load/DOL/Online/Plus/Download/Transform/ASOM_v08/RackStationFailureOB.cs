using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Rack Station Failure OB
	/// </summary>
	internal class RackStationFailureOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.RackStationFailureOB
  {
		/// <summary>
		/// Constructor of Rack Station Failure OB
		/// </summary>
		public RackStationFailureOB()
    {
      // The parent is this version's OB, so the rack station failure block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
