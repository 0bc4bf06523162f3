/*
 * Derives from ASOM_v10.IpoEvent and sets Parent to a new SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class IpoEvent : ASOM_v10.IpoEvent
    {
        public IpoEvent()
        {
            Parent = new SWEventDefinition();
        }
    }
}
