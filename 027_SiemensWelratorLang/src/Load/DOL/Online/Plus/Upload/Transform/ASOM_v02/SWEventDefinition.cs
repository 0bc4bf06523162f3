/*
 * Derives from ASOM_v01.SWEventDefinition; after the base constructor, Parent is set to a new
 * ASOM_v02.EventDefinition instance.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class SWEventDefinition : ASOM_v01.SWEventDefinition
    {
        public SWEventDefinition()
        {
            Parent = new ASOM_v02.EventDefinition();
        }
    }
}
