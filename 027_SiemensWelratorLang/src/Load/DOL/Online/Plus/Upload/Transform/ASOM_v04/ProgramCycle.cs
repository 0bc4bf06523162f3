/*
 * Gives the v04 ProgramCycle a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProgramCycle : ASOM_v03.ProgramCycle {
        public ProgramCycle() {
            Parent = new SWEventDefinition();
        }
    }
}
