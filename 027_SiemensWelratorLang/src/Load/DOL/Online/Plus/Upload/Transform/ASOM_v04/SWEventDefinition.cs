/*
 * Sets Parent to a new v04 EventDefinition, whose own Parent is ASObjectSimple.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    class SWEventDefinition : ASOM_v03.SWEventDefinition {
        public SWEventDefinition() {
            Parent = new EventDefinition();
        }
    }
}
