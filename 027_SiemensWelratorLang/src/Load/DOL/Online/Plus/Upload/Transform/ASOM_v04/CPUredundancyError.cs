/*
 * Gives the v04 CPUredundancyError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class CPUredundancyError : ASOM_v03.CPUredundancyError {
        public CPUredundancyError() {
            Parent = new SWEventDefinition();
        }
    }
}
