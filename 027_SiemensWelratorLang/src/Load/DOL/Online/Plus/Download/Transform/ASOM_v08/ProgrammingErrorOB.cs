using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Tranformer class for Programming Error OB
	/// </summary>
	internal class ProgrammingErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ProgrammingErrorOB
  {
		/// <summary>
		/// Constructor Class for Programming Error OB
		/// </summary>
		public ProgrammingErrorOB()
    {
      // The parent is this version's OB, so the programming error block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
