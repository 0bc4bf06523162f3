/*
 * Inherits ASOM_v01.SynchronousCycleOB; once the base constructor has run, Parent is set to a new
 * ASOM_v02.OB.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class SynchronousCycleOB : ASOM_v01.SynchronousCycleOB
    {
        public SynchronousCycleOB()
        {
            Parent = new ASOM_v02.OB();
        }
    }
}
