/*
 * Keeps the inherited behaviour and sets Parent to a new SWEventDefinition from this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class TimeOfDayEvent : ASOM_v11.TimeOfDayEvent {
        public TimeOfDayEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
