/*
 * Derives the ASOM_v10 ApplicationEvent from the ASOM_v09 one. Parent becomes a new
 * SWEventDefinition, whose constructor creates an EventDefinition and then an ASObjectSimple,
 * where the chain stops.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ApplicationEvent : ASOM_v09.ApplicationEvent
    {
        public ApplicationEvent() {
            Parent = new SWEventDefinition(); }
    }
}
