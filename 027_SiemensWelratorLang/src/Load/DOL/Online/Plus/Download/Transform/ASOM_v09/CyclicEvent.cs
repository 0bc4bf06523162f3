/*
 * Derives the v09 CyclicEvent from its ASOM_v08 counterpart and sets its Parent to a new
 * SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class CyclicEvent : ASOM_v08.CyclicEvent
    {
        public CyclicEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }
}
