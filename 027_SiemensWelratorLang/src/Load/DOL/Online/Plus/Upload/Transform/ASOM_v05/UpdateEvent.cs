/*
 * Reuses the ASOM_v04 UpdateEvent transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class UpdateEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.UpdateEvent
    {
        public UpdateEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
