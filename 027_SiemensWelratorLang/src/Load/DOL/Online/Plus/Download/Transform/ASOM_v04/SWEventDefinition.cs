/*
 * Extends the v03 class of the same name and sets Parent to the v04 EventDefinition, which carries
 * the sync-before-download timestamp step.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class SWEventDefinition : In.SWEventDefinition
    {
        public SWEventDefinition()
        {
            this.Parent = new EventDefinition();
        }
    }
}
