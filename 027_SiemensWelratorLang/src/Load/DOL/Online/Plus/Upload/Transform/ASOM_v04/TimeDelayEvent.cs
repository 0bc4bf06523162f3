/*
 * Gives the v04 TimeDelayEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TimeDelayEvent : ASOM_v03.TimeDelayEvent {
        public TimeDelayEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
