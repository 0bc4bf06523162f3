/*
 * Inherits ASOM_v01.SynchronousCycleEvent unchanged except that Parent becomes a new
 * ASOM_v02.SWEventDefinition after the base constructor.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class SynchronousCycleEvent : ASOM_v01.SynchronousCycleEvent
    {
        public SynchronousCycleEvent()
        {
            Parent = new ASOM_v02.SWEventDefinition();
        }
    }
}
