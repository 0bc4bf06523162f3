/*
 * ASOM_v10 SWEventDefinition, the common Parent type of the event classes; its own Parent is
 * EventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class SWEventDefinition : ASOM_v09.SWEventDefinition
    {
        public SWEventDefinition() {
            Parent = new EventDefinition(); }
    }
}
