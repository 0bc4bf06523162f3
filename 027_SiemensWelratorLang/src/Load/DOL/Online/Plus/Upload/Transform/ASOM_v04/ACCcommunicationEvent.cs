/*
 * Subclasses the v03 ACCcommunicationEvent for v04, and gives each instance its own new v04
 * SWEventDefinition as Parent.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class ACCcommunicationEvent : ASOM_v03.ACCcommunicationEvent {
        public ACCcommunicationEvent() {
            // That SWEventDefinition in turn builds an EventDefinition.
            Parent = new SWEventDefinition();
        }
    }
}
