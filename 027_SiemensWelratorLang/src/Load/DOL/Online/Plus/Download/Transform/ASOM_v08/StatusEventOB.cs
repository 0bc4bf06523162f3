using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Tranformer for Status Event OB
	/// </summary>
	internal class StatusEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.StatusEventOB
  {
		/// <summary>
		/// Constructor of Status Event OB
		/// </summary>
		public StatusEventOB()
    {
      // The parent is this version's OB, so the status event block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
