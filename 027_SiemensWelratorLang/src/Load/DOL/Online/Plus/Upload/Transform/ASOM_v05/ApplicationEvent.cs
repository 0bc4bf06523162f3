/*
 * Reuses the ASOM_v04 ApplicationEvent transformer and sets its Parent to a new SWEventDefinition
 * when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ApplicationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ApplicationEvent
    {
        public ApplicationEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
