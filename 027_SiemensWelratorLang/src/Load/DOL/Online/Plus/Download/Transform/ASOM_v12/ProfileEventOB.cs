/*
 * Keeps the inherited behaviour and sets Parent to a new OB from this namespace.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class ProfileEventOB : ASOM_v11.ProfileEventOB
    {
        public ProfileEventOB()
        {
            Parent = new OB();
        }
    }
}
