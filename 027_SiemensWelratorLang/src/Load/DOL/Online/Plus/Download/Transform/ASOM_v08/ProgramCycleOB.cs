using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Transformer for Program Cycle OB
    /// </summary>
	internal class ProgramCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ProgramCycleOB
  {
        /// <summary>
        /// Constructor of Program Cycle OB
        /// </summary>
        public ProgramCycleOB()
    {
      // The parent is this version's OB. The same class is instantiated by
      // CreateIecplObjectTransformers.
      Parent = new OB();
    }
  }
}
