/*
 * CPUredundancyError contains no logic of its own; its constructor installs a new
 * SWEventDefinition as Parent.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    class CPUredundancyError : Transformer<SWEventDefinition>
    {
        public CPUredundancyError()
        {
            Parent = new SWEventDefinition();
        }
    }
}
