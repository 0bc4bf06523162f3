/*
 * Gives the v04 TimeError a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TimeError : ASOM_v03.TimeError {
        public TimeError() {
            Parent = new SWEventDefinition();
        }
    }
}
