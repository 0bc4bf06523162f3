/*
 * Reuses the ASOM_v04 CyclicEvent transformer and sets its Parent to a new SWEventDefinition when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class CyclicEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.CyclicEvent
    {
        public CyclicEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
