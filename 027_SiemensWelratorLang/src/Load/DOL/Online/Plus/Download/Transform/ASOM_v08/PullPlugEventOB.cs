using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for pull plug Event OB
	/// </summary>
	internal class PullPlugEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.PullPlugEventOB
  {
		/// <summary>
		/// Constructor of pull plug Event OB
		/// </summary>
		public PullPlugEventOB()
    {
      // The parent is this version's OB, so the pull plug event block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
