/*
 * Image cell painter for instance views that shows folder rows with the closed-folder image of
 * their system folder and passes every other object to the base image lookup.
 */
using System.Collections;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
    public class InstanceViewImageCellPainter : HmiImageCellPainter
    {

        public InstanceViewImageCellPainter()
            : base()
        {
        }

        protected override System.Drawing.Image GetKey(System.Collections.Hashtable myHash, object hashValue)
        {
            System.Drawing.Image retImage = null;
            // An identifier that is already an HMI object is used directly; otherwise, grid data
            // of type HmiObjectViewData converts it.
            IHmiObject iHmiObj = AssociatedCell.AssociatedRow.Identifier as IHmiObject;
            if (iHmiObj == null && AssociatedGrid != null)
            {
                HmiObjectViewData convert = AssociatedGrid.GridData as HmiObjectViewData;
                if (convert != null)
                {
                    iHmiObj = convert.ConvertToIHmiObject(AssociatedCell.AssociatedRow.Identifier);
                }
            }

            if (iHmiObj != null)
            {
                IHmiFolder hmiFolder = iHmiObj as IHmiFolder;
                if (hmiFolder != null)
                {
                    // Non-system folders take the image of the system folder they map to; if none
                    // is found, the result stays null.
                    if (hmiFolder.FolderType != Common.Base.FolderTypes.SystemFolder)
                    {
                        hmiFolder = FolderInfoHelper.GetSystemFolder(hmiFolder);
                    }
                    if (hmiFolder != null)
                    {
                        retImage = FolderInfoHelper.GetImage(hmiFolder);
                    }
                }
                else
                {
                    // Only non-folder objects reach the base lookup with the hash table; a row
                    // with no resolvable object returns null without calling it.
                    return base.GetKey(myHash, hashValue);
                }
            }
            
            return retImage;
        }
    }
}
