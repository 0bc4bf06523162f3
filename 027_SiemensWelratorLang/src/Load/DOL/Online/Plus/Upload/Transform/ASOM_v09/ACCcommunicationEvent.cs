/*
 * Derives the ASOM_v09 ACCcommunicationEvent and ACCcommunicationOB from their ASOM_v08
 * counterparts and changes only Parent. Each constructor body runs after its base constructor, so
 * this assignment replaces any Parent the base set.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
    internal class ACCcommunicationEvent : ASOM_v08.ACCcommunicationEvent
    {
        public ACCcommunicationEvent() {
            Parent = new SWEventDefinition(); }
    }

    internal class ACCcommunicationOB : ASOM_v08.ACCcommunicationOB
    {
        public ACCcommunicationOB() {
            Parent = new OB(); }
    }

}
