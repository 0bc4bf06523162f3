/*
 * Reuses the ASOM_v04 StartupEvent transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class StartupEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.StartupEvent
    {
        public StartupEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
