/*
 * Derives from ASOM_v01.QArea; after the base constructor, Parent is set to a new ControllerArea.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class QArea : ASOM_v01.QArea
    {
        public QArea()
        {
            Parent = new ControllerArea();
        }
    }
}
