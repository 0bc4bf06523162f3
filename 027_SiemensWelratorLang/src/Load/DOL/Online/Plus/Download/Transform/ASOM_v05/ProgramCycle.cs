/*
 * Keeps the ASOM_v04 ProgramCycle behaviour and sets Parent to a new SWEventDefinition from this
 * namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class ProgramCycle : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.ProgramCycle
    {
        public ProgramCycle()
        {
            Parent = new SWEventDefinition();
        }
    }
}
