using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Time Delay OB
	/// </summary>
	internal class TimeDelayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TimeDelayOB
  {
		/// <summary>
		/// Constructor of Time Delay OB
		/// </summary>
		public TimeDelayOB()
    {
      // The parent is this version's OB, so the time delay block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
