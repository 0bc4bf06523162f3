/*
 * Gives the v04 ProgrammingError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ProgrammingError : ASOM_v03.ProgrammingError {
        public ProgrammingError() {
            Parent = new SWEventDefinition();
        }
    }
}
