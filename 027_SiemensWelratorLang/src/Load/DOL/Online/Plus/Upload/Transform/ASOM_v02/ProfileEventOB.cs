/*
 * Inherits ASOM_v01.ProfileEventOB; once the base constructor has run, Parent is set to a new
 * ASOM_v02.OB.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class ProfileEventOB : ASOM_v01.ProfileEventOB
    {
        public ProfileEventOB()
        {
            Parent = new ASOM_v02.OB();
        }
    }
}
