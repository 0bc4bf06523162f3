/*
 * Picks the parent folder for an object: the proposed parent is kept only if it is not the system
 * root itself, has the folder type, and has the system root somewhere among its ancestors. In
 * every other case the system root folder is returned.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.FrameApplication.UI.Services.Selection;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Toolbox;

namespace Siemens.Welrator.Lang.Folders
{
    public static class FolderUtilities
    {
        public static ICoreObject SelectApplicableParentFolder(ICoreObject proposedParent, ICoreObject systemRootFolder)
        {
            ICoreObject resultFolder = systemRootFolder;

            if (!Object.Equals(proposedParent, systemRootFolder))
            {
                if (proposedParent.GetObjectType().Id == Automation.DomainModel.FolderData.TypeId)
                {
                    ICoreObject topParentFolder = proposedParent;

                    // Walks up the parent chain until GetParent returns null; reaching the root
                    // proves the proposed folder lies inside the system tree.
                    while ((topParentFolder = topParentFolder.GetParent()) != null)
                    {
                        if (Object.Equals(topParentFolder, systemRootFolder))
                        {
                            resultFolder = proposedParent;
                            break;
                        }
                    }
                }
            }

            return resultFolder;
        }
    }
}
