/*
 * Gives the v04 TimeOfDayEvent a new v04 SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class TimeOfDayEvent : ASOM_v03.TimeOfDayEvent {
        public TimeOfDayEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
