/*
 * Reuses the ASOM_v04 TimeOfDayEvent transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TimeOfDayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TimeOfDayEvent
    {
        public TimeOfDayEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
