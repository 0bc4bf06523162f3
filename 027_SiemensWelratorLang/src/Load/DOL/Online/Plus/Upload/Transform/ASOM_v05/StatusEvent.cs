/*
 * Reuses the ASOM_v04 StatusEvent transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class StatusEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.StatusEvent
    {
        public StatusEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
