/*
 * Resolves display data for HMI folders: the closed-folder icon or bitmap, the node info pool
 * entry, tree visibility and the default system folder. GetIcon reads the node info through the
 * folder's own project, while GetNodeInfoPool uses the application's main project context; both
 * pass the folder's own context to GetNodeInfoFromInfoPool. IsFolderVisible first maps a
 * non-system folder to a system folder via GetSystemFolder, then reads IsTreeVisible from that
 * folder's node info. A missing project, pool, service or entry along the way yields null, or
 * false for visibility.
 */
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
    public static class FolderInfoHelper
    {
        public static System.Drawing.Icon GetIcon(IHmiFolder hmiObjectFolder)
        {
            System.Drawing.Icon retIcon = null;
            // The project is read from the folder without a null check, so this method expects a
            // non-null folder.
            var project = hmiObjectFolder.Context.Project as IHmiProject;
            if (project != null)
            {
                if (project.ManagersInfoPool != null)
                {
                    var nodePoolInfo = project.ManagersInfoPool.GetNodeInfoFromInfoPool(hmiObjectFolder, hmiObjectFolder.Context);
                    if (nodePoolInfo != null)
                    {
                        // Only the closed-folder icon is used, and GetImage builds on it as well.
                        retIcon = nodePoolInfo.IconFolderClosed;
                        if (retIcon != null)
                        {
                            FrameworkBugFix.UpdateIconSize(retIcon);
                        }
                    }
                }
            }
            return retIcon;
        }

        public static System.Drawing.Image GetImage(IHmiFolder hmiObjectFolder)
        {
            System.Drawing.Image retImage = null;

            var icon = GetIcon(hmiObjectFolder);
            if (icon != null)
            {
                // ToBitmap creates a new bitmap on every call, so each caller receives a separate
                // image.
                retImage = icon.ToBitmap();
            }

            return retImage;
        }

        public static NodePoolInfo GetNodeInfoPool(IHmiFolder folder)
        {
            if (folder != null)
            {
                // Unlike GetIcon, the project comes from the main project context rather than from
                // the folder.
                var context = UtahApplication.MainProjectContext;
                if (context != null)
                {
                    IHmiProject iHmiProject = context.Project as IHmiProject;
                    if (iHmiProject != null && iHmiProject.ManagersInfoPool != null)
                    {
                        return iHmiProject.ManagersInfoPool.GetNodeInfoFromInfoPool(folder, folder.Context);
                    }
                }
            }
            return null;
        }

        public static bool IsFolderVisible(IHmiFolder folder)
        {
            bool retVal = false;
            if (folder != null)
            {
                IHmiFolder sysFolder = folder;
                // A folder that is not a system folder is replaced by its default system folder,
                // and that folder's visibility setting is the one returned.
                if (sysFolder.FolderType != Common.Base.FolderTypes.SystemFolder)
                {
                    sysFolder = FolderInfoHelper.GetSystemFolder(sysFolder) as IHmiFolder;
                }

                if (sysFolder != null)
                {
                    var nodeInfo = FolderInfoHelper.GetNodeInfoPool(sysFolder);
                    if (nodeInfo != null)
                    {
                        retVal = nodeInfo.IsTreeVisible;
                    }
                }
            }
            return retVal;
        }

        public static IHmiFolder GetSystemFolder(IHmiFolder hmiObjectFolder)
        {
            if (hmiObjectFolder != null)
            {
                // Without a manager host among the InstanceViewGrid context services, no system
                // folder can be found and null is returned.
                var managerHost = InstanceViewGrid.Context.GetService(typeof(IManagerHost)) as IManagerHost;
                if (managerHost != null)
                {
                    // The host is indexed by the folder's source type, and the resulting object
                    // collection returns the default system folder for the folder's handle.
                    IHmiObjects hmiObjects = managerHost[hmiObjectFolder.SourceHmiType];
                    if (hmiObjects != null)
                    {
                        return hmiObjects.GetDefaultSystemFolder(hmiObjectFolder.Handle) as IHmiFolder;
                    }
                }
            }
            return null;
        }
    }
}
