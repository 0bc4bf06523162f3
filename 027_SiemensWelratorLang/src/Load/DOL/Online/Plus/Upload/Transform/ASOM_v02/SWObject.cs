/*
 * Derives from ASOM_v01.SWObject and, after the base constructor, sets Parent to a new ASObjectES.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class SWObject : ASOM_v01.SWObject
    {
        public SWObject()
        {
            Parent = new ASObjectES();
        }
    }
}
