/*
 * Keeps the v10 look-ahead OB behaviour but links its Parent to the v11 OB, which in turn has a
 * FunctionalObjectWithDB parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class LookAheadOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.LookAheadOB
    {
        public LookAheadOB() : base()
        {
            Parent = new OB();
        }
    }
}
