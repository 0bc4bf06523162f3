/*
 * Reuses the ASOM_v04 TimeDelayEvent transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class TimeDelayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.TimeDelayEvent
    {
        public TimeDelayEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
