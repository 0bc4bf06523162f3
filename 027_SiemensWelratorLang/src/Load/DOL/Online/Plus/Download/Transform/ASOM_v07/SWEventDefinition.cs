/*
 * The ASOM_v07 SWEventDefinition transformer reuses the ASOM_v06 behaviour and is chained to a new
 * EventDefinition parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class SWEventDefinition : ASOM_v06.SWEventDefinition
    {
        public SWEventDefinition()
        {
            Parent = new EventDefinition();
        }
    }
}
