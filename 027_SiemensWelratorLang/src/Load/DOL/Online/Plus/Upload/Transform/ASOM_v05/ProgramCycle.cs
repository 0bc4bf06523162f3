/*
 * Reuses the ASOM_v04 ProgramCycle transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ProgramCycle : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ProgramCycle
    {
        public ProgramCycle()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
