using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Decides which library-derived types in a system folder can be deleted. Used types are kept,
    /// and nested types are checked recursively.
    /// </summary>
    internal class PlcDatatypeFolderCleanUp : IECPLSystemFolderBase
    {
        internal PlcDatatypeFolderCleanUp(IIdentManagerProgramXRef identProgramXRef,
                                          IIECPLSystemfolderIdentifier iecplSystemfolderIdentifier)
        {
            this.ProgramXRefViaIdents = identProgramXRef;
            this.IecplSystemfolderIdentifier = iecplSystemfolderIdentifier;
        }

        /// <summary>
        /// Check UDT's within PLCDatatypes folder for deletion.
        /// </summary>
        /// <param name="systemElement">part of system datatypes folder</param>
        /// <param name="systemFolderToCleanUp">the folderinstance of the system folder containing the system element. Folder: 'SystemDataTypesFolder'</param>
        /// <param name="unusedBlocks"> contains elements for the blocks to be deleted</param>
        public bool CheckForUnusedLibraryTypesForDeletion(ICoreObject systemElement, ICoreObject systemFolderToCleanUp, List<ICoreObject> unusedBlocks)
        {
            //Function called recursive  
            if (unusedBlocks.Contains(systemElement))
            {
                return false;
            }

            bool boolToReturn = false;

            if (!TypeHasInstancesInUse(systemElement, systemFolderToCleanUp))
            {
                var typeId = systemElement.GetObjectType().Id;

                // Only derived user types, function block templates and system data types can be
                // deleted. Every other type is kept because it returns true.
                if (typeId == UserTypeData.TypeId && systemElement.GetLinkedObject(SWObjectData.IsDerivedFrom) != null
                    || typeId == FunctionBlockTemplateData.TypeId
                    || typeId == SystemDatatypeData.TypeId)
                {

                    // Check for blocks with usage in interfaces as those are blocks containing connections to  block types, e.g. type instances
                    foreach (var block in systemElement.EnumerateBlocksWhereLibraryInterfaceIsUsed(false))
                    {
                        // A user of this type that is not derived from a library type is a real
                        // user block, so the type is kept.
                        if (block.GetLinkedObject(SWObjectData.IsDerivedFrom) != null)
                        {
                            if (!unusedBlocks.Contains(block))
                            {
                                //Data type used by systemElement DT, check if this type can be deleted also
                                if (CheckForUnusedLibraryTypesForDeletion(block, systemFolderToCleanUp, unusedBlocks))
                                {
                                    boolToReturn = true;
                                    break;
                                }
                                else
                                {
                                    //Check next block
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            boolToReturn = true;
                            break;
                        }
                    }

                    if (typeId == UserTypeData.TypeId || typeId == SystemDatatypeData.TypeId)
                    {
                        // structure files for the type shouldn't be deleted
                        boolToReturn = boolToReturn || TypeIsDatatypeRefForStructuredTag(systemElement);
                    }

                    // Check for usage of udt in user blocks
                    boolToReturn = boolToReturn ||
                        ProgramXRefViaIdents.DetermineUsagesOfBlock(systemElement).Any();
                }
                else
                {
                    boolToReturn = true;
                }
            }
            else
            {
                boolToReturn = true;
            }

            if (!boolToReturn)
            {
                // A true result means the element is in use. Only elements that are not in use are
                // added to the deletion list.
                unusedBlocks.Add(systemElement);
            }

            return boolToReturn;
        }
    }
}
