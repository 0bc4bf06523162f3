/*
 * Keeps the ASOM_v05 CyclicEvent transform and only sets Parent to a new SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class CyclicEvent : ASOM_v05.CyclicEvent
    {
        public CyclicEvent()
        {
            Parent = new SWEventDefinition();
        }
    }
}
