using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Time Error OB
	/// </summary>
	internal class TimeErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TimeErrorOB
  {
		/// <summary>
		/// Constructor of Time Error OB
		/// </summary>
		public TimeErrorOB()
    {
      // The parent is this version's OB, so the time error block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
