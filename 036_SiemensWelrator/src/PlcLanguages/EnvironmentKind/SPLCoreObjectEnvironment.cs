using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.EnvironmentKind
{
    /// <summary>
    /// This static class provides a set of Extension Methods to identify the Environment Type for Context Information.
    /// 
    /// The environment shall be used to identify execution specific behaviors that are not present in the given context.
    /// The common criteria is that most of the existing implementations rely on the environment to achieve other goals.
    /// Therefore, it stimulates the use for evaluating session type with a high abstraction level. 
    /// 
    /// First and the foremost it will provide information of the existing block (active one) from identifiable context 
    /// and check if the refers to the "Standard Block" in the "Project"
    /// 
    /// Attention:
    /// This EnvironmentType is NOT compatible with the determination of the BRIVOBEXEnvironment! (BRIVOBEXEnvironmentType)
    /// </summary>
    public static class SPLCoreObjectEnvironment
    {
        /// <summary>
        /// This enum for Implementation of whether the block belong to the Folder Type under Library.
        /// </summary>
        private enum LibrarySubFolderType { None, LibraryTypeSystemFolder, LibraryMasterCopySystemFolder, LibrarySystemTypeSystemFolder, LibrarySystemMasterCopySystemFolder, CommonDataFolder }
		
        /// <summary>
        /// This method identifies the SPLCoreObjectEnvironmentType from an working context as described in the classes documentation.
        /// </summary>
        /// <param name="type">Environment Type which need to be determined</param>
        /// <param name="workingContext">provided context by CoreFramework (workingContext.Scope should be set)</param>
        private static void DetermineFromWorkingContext(ref SPLCoreObjectEnvironmentType type, IWorkingContext workingContext)
        {
            // A null context leaves the flags unchanged; it does not add Offline.
            if (workingContext != null)
            {
                switch (workingContext.Scope)
                {
                    // The online scopes each set Online plus their specific flag; flags are OR-ed
                    // into the existing value and never cleared.
                    case "CardReader":
                        {
                            type |= SPLCoreObjectEnvironmentType.CardReader;
                            type |= SPLCoreObjectEnvironmentType.Online;
                            break;
                        }
                    case "LifeList":
                        {
                            type |= SPLCoreObjectEnvironmentType.LifeList;
                            type |= SPLCoreObjectEnvironmentType.Online;
                            break;
                        }
                    case "OnlineProject":
                        {
                            type |= SPLCoreObjectEnvironmentType.Project;
                            type |= SPLCoreObjectEnvironmentType.Online;
                            break;
                        }
                    case "Library":
                        {
                            type |= SPLCoreObjectEnvironmentType.Offline;
                            type |= SPLCoreObjectEnvironmentType.Library;
                            break;
                        }
                    // Any unrecognised scope, including an empty one, is treated as Offline.
                    default:
                        {
                            type |= SPLCoreObjectEnvironmentType.Offline;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Get the Attribute Set from The Core Object (ICoreObject) Extension 
        /// </summary>
        /// <param name="coreObject">Core Object to get information from</param>
        /// <returns>the core object's attribute set.</returns>
        private static ICoreAttributes GetCoreAttributes(this ICoreObject coreObject)
        {
            return coreObject.GetAttributeSet<ICoreAttributes>();
        }

        /// <summary>
        /// This method identifies the SPLCoreObjectEnvironmentType from a Core Object as described in the classes documentation.
        /// </summary>
        /// <param name="type">Environment Type which need to be determined</param>
        /// <param name="blockOrTarget">The Block or Target to be analyzed.</param>
        private static void DetermineFromCoreObject(ref SPLCoreObjectEnvironmentType type, ICoreObject blockOrTarget)
        {
            if (blockOrTarget != null)
            {
                // Flags from every object in the list accumulate, so a block can end up with both
                // Project and Library bits set.
                foreach (ICoreObject coreObjectToCheck in GetCoreObjectsToCheck(blockOrTarget))
                {
                    DetermineFromCoreObjectToCheck(ref type, coreObjectToCheck);
                }

                // Memory card checks run only when both Online and CardReader are already set, so
                // they depend on the working-context step having run first.
                if (type.HasFlag(SPLCoreObjectEnvironmentType.Online) && type.HasFlag(SPLCoreObjectEnvironmentType.CardReader))
                {
                    if (IecplUtilitiesFacade.Instance.IsWelratorMemoryCardContext(blockOrTarget))
                    {
                        type |= SPLCoreObjectEnvironmentType.SDCard;
                    }
                    if (IecplUtilitiesFacade.Instance.IsMicroMemoryCardContext(blockOrTarget))
                    {
                        type |= SPLCoreObjectEnvironmentType.MicroMemoryCard;
                    }
                    if (IecplUtilitiesFacade.Instance.IsMemoryCardContext(blockOrTarget))
                    {
                        type |= SPLCoreObjectEnvironmentType.MemoryCard;
                    }
                    if (IecplUtilitiesFacade.Instance.IsScopeMemoryCardFile(blockOrTarget))
                    {
                        type |= SPLCoreObjectEnvironmentType.MemoryCardFile;
                    }
                }

                // handle "Project" only
                if (type.HasFlag(SPLCoreObjectEnvironmentType.Project)
                    && !type.HasFlag(SPLCoreObjectEnvironmentType.InstanceOfUserLibraryType)
                    && !type.HasFlag(SPLCoreObjectEnvironmentType.InstanceOfSystemLibraryType))
                {
                    // This is derived from flags set in the loop above, so it must stay after that
                    // loop.
                    type |= SPLCoreObjectEnvironmentType.StandardBlock;
                }
            }
        }

        /// <summary>
        /// Obtains a list of Core Objects to determine the environment from by including the relevant parent
        /// </summary>
        /// <param name="blockOrTarget">the core object from which the relevant core objects should be determined.</param>
        /// <returns>Returns a list with all parents starting from controller target.</returns>
        private static IList<ICoreObject> GetCoreObjectsToCheck(ICoreObject blockOrTarget)
        {
            // The list keeps insertion order and skips duplicates: the object itself, its
            // environment chain, the level under the root, then the direct parent.
            IList<ICoreObject> coreObjectToCheck = new List<ICoreObject>();

            if (blockOrTarget != null)
            {
                coreObjectToCheck.Add(blockOrTarget);
            }

            // Add controller target to the list
            ICoreObject controllerTarget = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetControllerTarget(blockOrTarget);
            // Without a controller target, the environment chain starts at the object itself.
            ICoreObject relevantTarget = controllerTarget ?? blockOrTarget;
            ICoreObject targetType = relevantTarget?.GetCoreAttributes()?.Environment;  // the environment of the instance of target type
            // This walks two levels of Environment: instance of target type, then its object type.
            ICoreObject objectType = targetType != null ? targetType.GetCoreAttributes().Environment : null; // the environment of the object type of the target type
            if (targetType != null && !coreObjectToCheck.Contains(targetType))
            {
                coreObjectToCheck.Add(targetType);
            }

            if (objectType != null && !coreObjectToCheck.Contains(objectType))
            {
                coreObjectToCheck.Add(objectType);
            }

            // In the case of MasterSchema check the level under the root
            if (blockOrTarget != null)
            {
                IList<ICoreObject> listOfParents = new List<ICoreObject>();
                // The walk collects every ancestor up to the root; the Contains check stops
                // repeated entries if an ancestor appears twice.
                ICoreObject parentCoreObject = blockOrTarget?.GetParent();
                while (parentCoreObject != null)
                {
                    if (parentCoreObject != null && !listOfParents.Contains(parentCoreObject))
                    {
                        listOfParents.Add(parentCoreObject);
                    }
                    parentCoreObject = parentCoreObject?.GetParent();
                }

                // The second-to-last ancestor is the level directly under the root; with fewer
                // than two ancestors it is not added.
                if (listOfParents.Count >= 2 && !coreObjectToCheck.Contains(listOfParents[listOfParents.Count - 2]))
                {
                    coreObjectToCheck.Add(listOfParents[listOfParents.Count - 2]);
                }
            }

            // Add one further parent
            if (blockOrTarget?.GetParent() != null && !coreObjectToCheck.Contains(blockOrTarget.GetParent()))
            {
                coreObjectToCheck.Add(blockOrTarget.GetParent());
            }

            return coreObjectToCheck;
        }

        /// <summary>
        /// This method identifies the SPLCoreObjectEnvironmentType from a given ICoreObject, 
        /// which belongs to a blocks hierarchy as described in the classes documentation.
        /// </summary>
        /// <param name="type">Environment Type which need to be determined</param>
        /// <param name="coreObjectToCheck">The Core Object to be analized</param>
        private static void DetermineFromCoreObjectToCheck(ref SPLCoreObjectEnvironmentType type, ICoreObject coreObjectToCheck)
        {
            if (coreObjectToCheck != null)
            {
                // data root and online data root
                if (coreObjectToCheck.IsTypeOf(Automation.DomainModel.ProjectData.FullName) || coreObjectToCheck.IsTypeOf(Automation.DomainModel.OnlineRootProjectData.FullName))
                {
                    type |= SPLCoreObjectEnvironmentType.Project;
                }
                else if (coreObjectToCheck.IsTypeOf(Automation.DomainModel.LibraryData.FullName))
                {
                    type |= SPLCoreObjectEnvironmentType.Library;
                    DetermineFromCoreLibraryRootTypeAttribute(ref type, coreObjectToCheck);
                }
                else if (coreObjectToCheck.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject)) || coreObjectToCheck.IsTypeOf(typeof(UserTypeDataByCopyVersionObject)))
                {
                    // Instance of FB/FC/DB under library
                    type |= SPLCoreObjectEnvironmentType.UserLibraryType;
                }
                else if (coreObjectToCheck.IsTypeOf(typeof(CoreLibraryMasterCopy)))
                {
                    // Master Copy root
                    type |= SPLCoreObjectEnvironmentType.MasterCopy;
                }
                
                else if (coreObjectToCheck.IsTypeOf(Automation.DomainModel.FolderData.FullName))
                {
                    // For MasterCopy/FB/FC/DB/SystemBlocks Folder
                    DetermineFromSecondLevelLibraryCoreObject(ref type, coreObjectToCheck);
                }
                else
                {
                    // Instance links are preferred: derived-from is examined only when no instance
                    // link exists.
                    ICoreObject instanceLinkedObject = coreObjectToCheck.GetLinkedObject(CoreObject.IsInstanceOf);
                    ICoreObject derivedFromObject = coreObjectToCheck.GetLinkedObject(CoreObject.IsDerivedFrom);
                    if (instanceLinkedObject != null)
                    {
                        if (instanceLinkedObject.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName)
                            || instanceLinkedObject.IsTypeOf(UserTypeDataByCopyVersionObject.FullName))
                        {
                            // Instance Of FB/FC/DB under project
                            type |= SPLCoreObjectEnvironmentType.InstanceOfUserLibraryType;
                        }
                    }
                    else if (derivedFromObject != null)
                    {
                        if (derivedFromObject.IsTypeOf(IECPLInstructionProxyData.FullName) || derivedFromObject.IsTypeOf(IECPLLibraryTypeData.FullName))
                        {
                            // Instance Of FB/FC/DB under System library
                            type |= SPLCoreObjectEnvironmentType.InstanceOfSystemLibraryType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method checks if the core object is from the library root and identifies "LIB" or "G-LIB"
        /// </summary>
        /// <param name="type">Environment Type which need to be determined</param>
        /// <param name="coreObjectToCheck">The Core Object to be analized</param>
        private static void DetermineFromCoreLibraryRootTypeAttribute(ref SPLCoreObjectEnvironmentType type, ICoreObject coreObjectToCheck)
        {
            // A missing attribute set or library type leaves the flags unchanged.
            CoreLibraryRootType? coreLibraryRootType = (coreObjectToCheck?.GetAttributeSet(typeof(ICoreLibAttributes), false) as ICoreLibAttributes)?.LibraryType;
            if (coreLibraryRootType != null)
            {
                switch (coreLibraryRootType)
                {
                    case CoreLibraryRootType.SystemLibraryRoot:
                        {
                            type |= SPLCoreObjectEnvironmentType.SystemLibrary;
                            break;
                        }
                    case CoreLibraryRootType.GlobalLibraryRoot:
                        {
                            type |= SPLCoreObjectEnvironmentType.GlobalLibrary;
                            break;
                        }
                    case CoreLibraryRootType.ProjectLibraryRoot:
                        {
                            type |= SPLCoreObjectEnvironmentType.ProjectLibrary;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// This method checks if the core object is a second level folder under library which are generally "Library Type", "Master Copy" and "System" (system blocks)
        /// </summary>
        /// <param name="type">Environment Type which need to be determined</param>
        /// <param name="coreObjectToCheck">The Core Object to be analyzed</param>
        private static void DetermineFromSecondLevelLibraryCoreObject(ref SPLCoreObjectEnvironmentType type, ICoreObject coreObjectToCheck)
        {
            if (coreObjectToCheck.IsTypeOf(Automation.DomainModel.FolderData.FullName))
            {
                // Subtype is parsed case-insensitively against LibrarySubFolderType names; a null
                // or unknown subtype adds nothing.
                if (Enum.TryParse(coreObjectToCheck.GetCoreAttributes()?.Subtype, ignoreCase: true, out LibrarySubFolderType librarySubFolderType))
                {
                    switch (librarySubFolderType)
                    {
                        case LibrarySubFolderType.LibraryTypeSystemFolder:
                            // Instance Of FB/FC/DB under VT-LIB or VT-G-LIB
                            type |= SPLCoreObjectEnvironmentType.UserLibraryType;
                            // Note: However if the instance is under VT-L-Typ that is stored in a folder with sub-type 'Library Type System Folder' then the above conclusion is also valid.
                            break;
                        case LibrarySubFolderType.LibraryMasterCopySystemFolder:
                            // Master copy  FB/FC/DB under VT-LIB or VT-G-LIB
                            type |= SPLCoreObjectEnvironmentType.MasterCopy;
                            break;
                        case LibrarySubFolderType.LibrarySystemTypeSystemFolder:
                            // Instance Of FB/FC/DB under System library
                            type |= SPLCoreObjectEnvironmentType.SystemLibraryType;
                            break;
                        // LibrarySystemMasterCopySystemFolder, CommonDataFolder and None
                        // deliberately add no flag.
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// This method identifies an environment type from an working context as described in the classes documentation
        /// 
        /// This method calls the internal one ->DetermineFromWorkingContext(ref type, workingContext) !
        /// </summary>
        /// <param name="workingContext">provided context by CoreFramework (workingContext.Scope should be set)</param>
        /// <returns>an value of an environment type based on the current working context</returns>
        public static SPLCoreObjectEnvironmentType GetEnvironmentType(this IWorkingContext workingContext)
        {
            SPLCoreObjectEnvironmentType type = SPLCoreObjectEnvironmentType.None;
            if (workingContext != null)
            {
                DetermineFromWorkingContext(ref type, workingContext);
            }
            return type;
        }

        /// <summary>
        /// This method identifies an environment type from a blockOrTarget or blocks context as described in the classes documentation
        /// </summary>
        /// <param name="blockOrTarget">provided ICoreObject needs to identify the context</param>
        /// <returns>an value of an environment type based on the current working context</returns>
        public static SPLCoreObjectEnvironmentType GetCoreObjectEnvironmentType(this ICoreObject blockOrTarget)
        {
            // With a null object the result is None, not Offline.
            SPLCoreObjectEnvironmentType type = SPLCoreObjectEnvironmentType.None;
            if (blockOrTarget != null)
            {
                // The working context is evaluated first because DetermineFromCoreObject reads
                // Online and CardReader from it.
                DetermineFromWorkingContext(ref type, blockOrTarget.GetWorkingContext());
                DetermineFromCoreObject(ref type, blockOrTarget);                
            }
            return type;
        }

        /// <summary>
        /// This method identifies an environment type from a blockOrTarget or blocks context as described in the classes documentation
        /// </summary>
        /// <param name="iecplObject">provided IIECPLObject needs to identify the context</param>
        /// <returns>an value of an environment type based on the current working context</returns>
        public static SPLCoreObjectEnvironmentType GetCoreObjectEnvironmentType(this IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                return SPLCoreObjectEnvironmentType.None;
            }

            var core = iecplObject.CoreObject;

            // Deleted or deleting objects report None instead of being inspected.
            if (core == null || core.IsDeleted || core.IsDeleting)
            {
                return SPLCoreObjectEnvironmentType.None;
            }
            
            return core.GetCoreObjectEnvironmentType();
        }

        /// <summary>
        /// This method checks the environment context combined with expected type. (Online, Project, Library, Multiple Types, EmtpyClassLib, PartialOnline as desribed in the documentation)
        /// </summary>
        /// <param name="blockOrTarget">provided ICoreObject needs to identify the context</param>
        /// <param name="expectedType">SPLCoreObjectEnvironmentType which should be compared with</param>
        /// <returns>true if the environment type contains all flags of the expected type</returns>
        public static bool IsCoreObjectEnvironmentType(this ICoreObject blockOrTarget, SPLCoreObjectEnvironmentType expectedType)
        {
            // An expected type of None is always matched, since masking with zero equals zero.
            return (blockOrTarget.GetCoreObjectEnvironmentType() & expectedType) == expectedType;
        }

        /// <summary>
        /// This method checks the environment context combined with expected type. (Online, Project, Library, Multiple Types, EmtpyClassLib, PartialOnline as desribed in the documentation)
        /// </summary>
        /// <param name="iecplObject">provided IIECPLObject needs to identify the context</param>
        /// <param name="expectedType">SPLCoreObjectEnvironmentType which should be compared with</param>
        /// <returns>true if the environment type contains all flags of the expected type</returns>
        public static bool IsCoreObjectEnvironmentType(this IIECPLObject iecplObject, SPLCoreObjectEnvironmentType expectedType)
        {
            // A null object still reaches the check with null, so the result is true only when
            // expectedType is None.
            return (iecplObject?.CoreObject).IsCoreObjectEnvironmentType(expectedType);
        }
    }
}
