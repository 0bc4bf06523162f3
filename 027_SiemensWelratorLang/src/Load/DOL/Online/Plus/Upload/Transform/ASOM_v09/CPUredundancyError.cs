/*
 * Derives the ASOM_v09 CPUredundancyError and CPUredundancyErrorOB from their ASOM_v08
 * counterparts. Only Parent differs: the event gets a new SWEventDefinition and the OB a new OB,
 * each assigned after the base constructor runs.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class CPUredundancyError : ASOM_v08.CPUredundancyError
    {
        public CPUredundancyError() {
            Parent = new SWEventDefinition(); }
    }

    internal class CPUredundancyErrorOB : ASOM_v08.CPUredundancyErrorOB
    {
        public CPUredundancyErrorOB() {
            Parent = new OB(); }
    }
}
