/*
 * Keeps the v10 ProfileEventOB, with Parent set to the v11 OB once the base constructor has
 * finished.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    class ProfileEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.ProfileEventOB
    {
        public ProfileEventOB() : base()
        {
            Parent = new OB();
        }
    }
}
