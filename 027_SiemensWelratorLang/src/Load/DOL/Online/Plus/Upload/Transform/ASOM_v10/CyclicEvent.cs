/*
 * Derives the ASOM_v10 CyclicEvent and CyclicOB from the ASOM_v09 ones. The event's Parent is a
 * new SWEventDefinition, three levels down to ASObjectSimple, and the OB's Parent is a new OB.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class CyclicEvent : ASOM_v09.CyclicEvent
    {
        public CyclicEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class CyclicOB : ASOM_v09.CyclicOB
    {
        public CyclicOB() {
            Parent = new OB(); }
    }
}
