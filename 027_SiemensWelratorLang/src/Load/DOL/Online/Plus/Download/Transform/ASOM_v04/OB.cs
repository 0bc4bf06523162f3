/*
 * Extends the v03 OB and sets Parent to the v04 FunctionalObjectWithDB. Every v04 class ending in
 * OB sets its Parent to this class.
 */
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    internal class OB : In.OB
    {
        public OB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
