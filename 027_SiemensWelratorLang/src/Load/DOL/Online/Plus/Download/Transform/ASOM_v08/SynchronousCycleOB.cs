using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Synchronous Cylce OB
	/// </summary>
	internal class SynchronousCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.SynchronousCycleOB
  {
		/// <summary>
		/// Constructor for Synchronous Cycle OB
		/// </summary>
		public SynchronousCycleOB()
    {
      // The parent is this version's OB, so the synchronous cycle block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
