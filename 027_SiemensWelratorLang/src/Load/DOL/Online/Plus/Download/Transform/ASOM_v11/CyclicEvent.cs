/*
 * Derives from ASOM_v10.CyclicEvent and sets Parent to a new SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class CyclicEvent : ASOM_v10.CyclicEvent
    {
        public CyclicEvent()
        {
            Parent = new SWEventDefinition();
        }
    }
}
