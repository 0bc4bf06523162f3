using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Process Event OB
	/// </summary>
	internal class ProcessEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ProcessEventOB
  {
		/// <summary>
		/// Constructor of Process Event OB
		/// </summary>
		public ProcessEventOB()
    {
      // The parent is this version's OB, so the process event block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
