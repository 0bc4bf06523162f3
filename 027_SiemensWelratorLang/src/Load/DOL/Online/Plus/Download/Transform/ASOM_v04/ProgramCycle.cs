/*
 * Extends the v03 program cycle event and sets Parent to the v04 SWEventDefinition.
 * LoadableTransformatorConfiguration wraps a new instance of it.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class ProgramCycle : In.ProgramCycle
    {
        public ProgramCycle()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
