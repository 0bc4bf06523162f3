/*
 * Inherits its behaviour and sets Parent to a new EventDefinition, so each event definition owns
 * its parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class SWEventDefinition : ASOM_v11.SWEventDefinition {
        public SWEventDefinition() {
            Parent = new EventDefinition();
        }
    }
}
