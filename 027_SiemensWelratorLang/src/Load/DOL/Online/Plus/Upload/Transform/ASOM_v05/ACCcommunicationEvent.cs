/*
 * Reuses the ASOM_v04 ACCcommunicationEvent transformer and sets its Parent to a new
 * SWEventDefinition when constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class ACCcommunicationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.ACCcommunicationEvent
    {
        public ACCcommunicationEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
