/*
 * Derives the ASOM_v09 CyclicEvent and CyclicOB from their ASOM_v08 counterparts. The event's
 * Parent becomes a new SWEventDefinition and the OB's a new OB; both assignments run after the
 * base constructors and override them.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class CyclicEvent : ASOM_v08.CyclicEvent
    {
        public CyclicEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class CyclicOB : ASOM_v08.CyclicOB
    {
        public CyclicOB() {
            Parent = new OB(); }
    }
}
