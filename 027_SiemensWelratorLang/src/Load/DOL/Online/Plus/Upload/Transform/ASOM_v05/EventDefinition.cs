/*
 * Reuses the ASOM_v04 EventDefinition transformer and sets its Parent to a new ASObjectSimple when
 * constructed.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class EventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.EventDefinition
    {
        public EventDefinition()
        {
            this.Parent = new ASObjectSimple();
        }
    }
}
