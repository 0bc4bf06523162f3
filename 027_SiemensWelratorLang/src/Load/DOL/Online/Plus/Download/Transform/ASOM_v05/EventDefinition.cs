/*
 * Keeps the ASOM_v04 EventDefinition behaviour and sets Parent to a new ASObjectSimple instance in
 * the constructor.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class EventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.EventDefinition
    {
        public EventDefinition()
        {
            Parent = new ASObjectSimple();
        }
    }
}
