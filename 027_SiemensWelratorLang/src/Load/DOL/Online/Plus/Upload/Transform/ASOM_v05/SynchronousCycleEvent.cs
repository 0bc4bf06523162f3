/*
 * Reuses the ASOM_v04 SynchronousCycleEvent transformer and sets its Parent to a new
 * SWEventDefinition when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class SynchronousCycleEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
