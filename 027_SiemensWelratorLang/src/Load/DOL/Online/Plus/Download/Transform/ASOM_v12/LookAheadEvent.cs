/*
 * Keeps the inherited behaviour but sets Parent to a new SWEventDefinition from this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class LookAheadEvent : ASOM_v11.LookAheadEvent {
        public LookAheadEvent() {
            Parent = new SWEventDefinition();
        }
    }
}
