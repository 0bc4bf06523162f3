/*
 * Gives the v04 MaxCycleTimeError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class MaxCycleTimeError : ASOM_v03.MaxCycleTimeError {
        public MaxCycleTimeError() {
            Parent = new SWEventDefinition();
        }
    }
}
