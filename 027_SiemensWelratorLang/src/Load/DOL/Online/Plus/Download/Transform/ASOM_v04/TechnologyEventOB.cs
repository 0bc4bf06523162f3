/*
 * Extends the v03 class of the same name and sets Parent to a new v04 OB.
 */
using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class TechnologyEventOB : In.TechnologyEventOB
    {
        public TechnologyEventOB()
        {
            this.Parent = new OB();
        }
    }
}
