/*
 * Reuses the v10 OB with a FunctionalObjectWithDB parent. The v11 event OB classes, such as
 * StartupOB and TimeErrorOB, use it as their own Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.OB
    {
        public OB() : base()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
