/*
 * ASOM_v10 IpoEvent, derived from ASOM_v09; its Parent becomes a new SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10
{
    internal class IpoEvent : ASOM_v09.IpoEvent
    {
        public IpoEvent() {
            Parent = new SWEventDefinition(); }
    }
}
