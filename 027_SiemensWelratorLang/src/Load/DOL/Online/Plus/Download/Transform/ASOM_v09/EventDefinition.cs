/*
 * Derives the v09 EventDefinition from ASOM_v08 and sets its Parent to a new ASObjectSimple.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class EventDefinition : ASOM_v08.EventDefinition
    {
        public EventDefinition()
        {
            this.Parent = new ASObjectSimple();
        }
    }
}
