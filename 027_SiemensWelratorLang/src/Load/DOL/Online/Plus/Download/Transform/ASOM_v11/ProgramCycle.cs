/*
 * Reuses the v10 ProgramCycle with the v11 SWEventDefinition as Parent. The configuration wraps it
 * in ProgramCycleLoadableTransformer for IECPL objects.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class ProgramCycle : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.ProgramCycle
    {
        public ProgramCycle() : base()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
