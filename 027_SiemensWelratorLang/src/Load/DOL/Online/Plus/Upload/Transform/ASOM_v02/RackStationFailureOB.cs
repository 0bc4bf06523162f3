/*
 * Inherits ASOM_v01.RackStationFailureOB unchanged except that Parent is set to a new ASOM_v02.OB
 * after the base constructor.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class RackStationFailureOB : ASOM_v01.RackStationFailureOB
    {
        public RackStationFailureOB()
        {
            Parent = new ASOM_v02.OB();
        }
    }
}
