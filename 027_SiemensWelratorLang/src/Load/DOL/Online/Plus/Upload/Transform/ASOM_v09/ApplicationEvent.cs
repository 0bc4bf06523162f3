/*
 * Derives the ASOM_v09 ApplicationEvent from the ASOM_v08 one and changes only Parent. The
 * constructor resets it to a new SWEventDefinition after the base constructor has run.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class ApplicationEvent : ASOM_v08.ApplicationEvent
    {
        public ApplicationEvent() {
            Parent = new SWEventDefinition(); }
    }
}
