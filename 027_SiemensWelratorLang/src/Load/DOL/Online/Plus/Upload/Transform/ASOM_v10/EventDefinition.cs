/*
 * ASOM_v10 EventDefinition; its Parent is a new ASObjectSimple, which itself has no Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class EventDefinition : ASOM_v09.EventDefinition
    {
        public EventDefinition() {
            Parent = new ASObjectSimple(); }
    }
}
