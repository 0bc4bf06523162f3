/*
 * Gives the v11 look-ahead event the v10 behaviour, with its Parent set to the v11
 * SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class LookAheadEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.LookAheadEvent
    {
        public LookAheadEvent() : base()
        {
            // This runs after base(), so this value is the one that remains.
            Parent = new SWEventDefinition();
        }
    }
}
