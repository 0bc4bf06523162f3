/*
 * The ASOM_v07 program cycle transformer reuses the ASOM_v06 behaviour and is chained to this
 * namespace's SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class ProgramCycle : ASOM_v06.ProgramCycle
    {
        public ProgramCycle()
        {
            Parent = new SWEventDefinition();
        }
    }
}
