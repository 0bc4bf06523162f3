/*
 * Inherits ASOM_v01.ProcessEvent; after the base constructor runs, Parent becomes a new
 * ASOM_v02.SWEventDefinition.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class ProcessEvent : ASOM_v01.ProcessEvent
    {
        public ProcessEvent()
        {
            Parent = new ASOM_v02.SWEventDefinition();
        }
    }
}
