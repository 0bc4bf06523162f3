using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Tranformer class for Lookahead OB
	/// </summary>
	internal class LookAheadOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.LookAheadOB
  {
		/// <summary>
		///  Constructor of LookAheadOB
		/// </summary>
		public LookAheadOB()
    {
      // The parent is this version's OB, so the chain continues through FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
