using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer for Time of Day OB
	/// </summary>
	internal class TimeOfDayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TimeOfDayOB
  {
		/// <summary>
		/// Constructor of Time of Day OB
		/// </summary>
		public TimeOfDayOB()
    {
      // The parent is this version's OB, so the time of day block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
