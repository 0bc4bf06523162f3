/*
 * Derives the ASOM_v10 CPUredundancyError and CPUredundancyErrorOB from the ASOM_v09 ones. The
 * OB's Parent is a new OB, so constructing one OB transformer builds a chain of eight Parent
 * objects that ends at ASObjectSimple.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class CPUredundancyError : ASOM_v09.CPUredundancyError
    {
        public CPUredundancyError() {
            Parent = new SWEventDefinition(); }
    }

    internal class CPUredundancyErrorOB : ASOM_v09.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB() {
            Parent = new OB(); }
    }
}
