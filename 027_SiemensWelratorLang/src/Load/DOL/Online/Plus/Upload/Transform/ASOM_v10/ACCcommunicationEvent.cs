/*
 * Derives the ASOM_v10 ACCcommunicationEvent and ACCcommunicationOB from the ASOM_v09 ones. Each
 * constructor runs after its base constructor and swaps Parent for a new ASOM_v10
 * SWEventDefinition or OB, which in turn builds that type's own Parent chain.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class ACCcommunicationEvent : ASOM_v09.ACCcommunicationEvent
    {
        public ACCcommunicationEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class ACCcommunicationOB : ASOM_v09.ACCcommunicationOB
    {
        public ACCcommunicationOB() {
            Parent = new OB(); }
    }

}
