/*
 * CPUredundancyErrorOB adds no logic; its constructor installs a new OB as Parent.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    class CPUredundancyErrorOB : Transformer<OB>
    {
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
        }
    }
}
