/*
 * Reuses the ASOM_v04 SWEventDefinition and sets Parent to the EventDefinition declared in this
 * same namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class SWEventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.SWEventDefinition
    {
        public SWEventDefinition()
        {
            Parent = new EventDefinition();
        }
    }
}
