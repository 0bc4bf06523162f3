using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Automation.Utilities;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Symbols;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.PersistVisitorFramework;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.DB.Types;
using Siemens.Welrator.Lang.Model.Idents.ExceptionType;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal.Types;
using Siemens.Welrator.Lang.Library.SystemLibrary.Main;
using Siemens.Automation.ReleaseManagement.Interfaces;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.PlcLanguages.BlockHandling.Interfaces;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Safety.Interfaces;
using PlcTypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal sealed partial class PLCLibraryService : DlcBase, VELVOTROLibraryServicePrivate, VELVOTROLibraryServiceInternal, VELVOTROLibraryService, VELVOTROLibraryServiceInternalUpgrade, IBusinessLogicObjectFactory, IDeletingHook, ICoreHook, IDeleteHook
    {
        /// <summary>
        /// Adapts the version of a DB block to the version on the controller in context.
        /// </summary>
        /// <param name="block">DB block which shall be adapted.</param>
        /// <param name="controllerTarget">The controller on which the block should be adapted.</param>
        /// <param name="feedbackContext">feedback context for error and warning messages, usefull to get log of library synchronisation</param>
        public ICoreObject AdaptVersionOfDBParent(ICoreObject block, ICoreObject controllerTarget, IFeedbackContext feedbackContext)
        {
            if (block == null)
                throw new ArgumentNullException("block");
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");

            var libPartObj = block.GetLinkedObject(CoreObject.IsDerivedFrom);
            if (libPartObj == null)
            {
                // A block that is not derived from any library object is not versioned, so it is
                // returned unchanged.
                return block;
            }

            // For an instance data block, the link is followed a second time so that the version
            // check uses the library type behind the instance, not the instance's direct origin.
            if (block.IsTypeOf(CodeBlockData.FullName))
            {
                libPartObj = libPartObj.GetLinkedObject(CoreObject.IsDerivedFrom);
            }
            var libObjType = libPartObj.GetAttributeSet<ICoreTypeObjectAttributes>();

            // get the version of the block out of the controller
            var storedVersion = m_LibraryContentService.LibraryVersionService.GetStoredElementVersionGuidByTypeGuid(controllerTarget, libObjType.TypeObjectId);

            // No version is stored for this type on the controller. The missing element is logged
            // when a feedback context exists, and null is returned instead of the block.
            if (storedVersion == null)
            {
                if (feedbackContext != null)
                {
                    var errorParameters = new MessageCellParameters(null, new object[] { (libPartObj.GetName()) });
                    feedbackContext.Log("FeedbackBlocklogic", "BL_LIBRARY_ELEMENT_MISSING", DisplayStrategy.Whole, errorParameters);
                }
                return null;
            }


            // no synchronization needed if library versions are the same
            if (storedVersion.ToUpperInvariant() == libObjType.VersionId.ToString().ToUpperInvariant())
            {
                return block;
            }

            // The lookup uses the version GUID stored on the controller with a "VGUID:" prefix,
            // not the type GUID. The copy therefore matches the exact version the controller
            // expects, which can be older than the linked library object.
            var libBlockOldVersion = this.FindAndCopyLibraryType("VGUID:" + storedVersion, controllerTarget, LibraryElementNamespace.Plc, false);

            // The stored version could not be found in the library. The error message adds the
            // stored display version to the element name so the missing version can be identified.
            if (libBlockOldVersion == null)
            {
                if (feedbackContext != null)
                {
                    // get the stored version string from the controller for display as complete error message
                    var storedVersionDisplayVersion = m_LibraryContentService.LibraryVersionService.GetStoredElementDisplayVersionByTypeGuid(controllerTarget, libObjType.TypeObjectId);
                    var errorParameters = new MessageCellParameters(null, new object[] { (libPartObj.GetName()) + " " + storedVersionDisplayVersion });

                    feedbackContext.Log("FeedbackBlocklogic", "BL_LIBRARY_ELEMENT_MISSING", DisplayStrategy.Whole, errorParameters);
                }
                return null;
            }

            // The instruction behind a proxy is needed only in the proxy branch. For any other
            // element, the found library copy itself becomes the result.
            var child = libBlockOldVersion.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
            if (libBlockOldVersion.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                // First remember the number of the block
                var blockAttr = block.GetAttributeSet<IGeneralBlockSourceData>();
                int blockNumber = blockAttr.Number;

                // First remember the name of the block because this has to be carried over!
                String blockName = block.GetName();

                // LibraryContentService copies TIA library blocks to our project, even IDBs. 
                // But this IDB doesn't contain the coded part that the block needs and can't be compiled. 
                // So the part is delted and created again from TIA library in LibraryContentService.CopyLibraryPartToProject().
                // To be able to get the part to delete from the IDB, we first get the part from instruction.
                var libPart = PlcLibUtils.GetPartFromIECPLInstructionForIDB(this, child, block, controllerTarget);
                // No part was found by the usual route. Two fallback lookups follow: by a renamed
                // coded part name stored on the block, or by the part name table. If both fail,
                // libPart stays null and is still passed to the copy below.
                if (libPart == null)
                {
                    // if the UDT is a part of a PLC data type the originalpartname is renamed and we cannot find the correct part.
                    // To find the part we have to search for the name of the coded part which is stored as a property in the UDT
                    var classifierService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IClassifier>(WorkingContext);
                    var resultR = classifierService.HasDomainProperty(block, "RenamedCodedPartName");
                    if (resultR == ClassifierResult.Yes)
                    {
                        // The property value is cast to string. A stored value of any other type
                        // would throw here.
                        var originalCodedPartName = (string)classifierService.GetDomainPropertyValue(block, "RenamedCodedPartName");

                        libPart = GetPartFromIECPLInstruction(child, originalCodedPartName, controllerTarget);
                    }
                    else
                    {
                        var uDTClassifier = block.GetAttributeSet<VelvoTroHeaderData>();
                        // PN-Ticket 417491, starts
                        // Scenario: SINUMERIK FBs are referenced by other SINUMERIK FBs. In the SINUMERIK FBs the PartNames are not in HVR schema (e.g. SINU_AsyncTransfer_FB_FB_3401_S71500). HVR schema: <BlockName>_FB_3401_S71500
                        if (uDTClassifier.HeaderAuthor.Equals("SINUMERIK"))
                        {
                            // get List with original part names that do not correspond to the HVR schema
                            Dictionary<string, string> originalPartNameDictionary = CreateOriginalPartNameDictionary();
                            var fbData = block.GetAttributeSet<IGeneralBlockSourceData>();
                            string newPartName;
                            // A part name missing from the table leaves libPart null.
                            if (originalPartNameDictionary.TryGetValue(fbData.OriginalPartName, out newPartName))
                            {
                                libPart = GetPartFromIECPLInstruction(child, newPartName, controllerTarget);
                            }

                        }
                        // PN-Ticket 417491, ends
                    }
                }

                // delete the block
                block.Delete();

                // copy the part to the project
                block = CopyLibraryPartToProject(libPart, libBlockOldVersion, controllerTarget, false);

                // The copy arrives under the library name. It is renamed only when that name
                // differs, so the block keeps the name it had in the project.
                if (block.GetName() != blockName)
                {
                    block.SetName(blockName);
                }

                // set back the block number since the standard library might have another block with another number
                var blockAttrNew = block.GetAttributeSet<IGeneralBlockSourceData>();
                // The stored number is restored for standard FC blocks and for code blocks, such as
                // the function block behind an instance DB, so the copy keeps the number the
                // replaced block had.
                if (blockAttrNew.Number != blockNumber && (blockAttrNew.BlockType == BlockType.FCStandard || block.IsTypeOf(CodeBlockData.FullName)))
                {
                    IPropertyDirectAccess iecplObjNew = (IPropertyDirectAccess)IecplUtilities.GetIECPLObject(block);
                    // The number is written without a command, so this change does not go through
                    // the normal property-change path.
                    iecplObjNew.SetValueWithoutCommand("Number", blockNumber);
                }
            }
            else
            {
                // A non-proxy library element replaces the block directly. Nothing is deleted
                // here, and the name and number are not carried over.
                block = libBlockOldVersion;
            }

            return block;
        }
        #region Dictionary that maps the original part names with the real names that do not correspond to the HVR schema

        /// <summary>
        /// creates a dictionary for the mapping between the original part name (generated in CameoToIXPlConverter) and real name which does not corresponds to the HVR schema
        /// </summary>
        /// <returns>dictionary with mappings</returns>
        private static Dictionary<string, string> CreateOriginalPartNameDictionary()
        {
            // The table maps each part name in both directions, so a name with the doubled
            // "_FB_FB_" segment finds the single-segment form and the single-segment form finds
            // the doubled one. A lookup therefore succeeds whichever of the two spellings the
            // block carries. An entry added for one direction needs its reverse added too, or only
            // one spelling will resolve.
            var listWithPartNames = new Dictionary<string, string>()
            {
                {"SINU_AsyncTransfer_FB_FB_3401_S71500","SINU_AsyncTransfer_FB_3401_S71500"},
                {"SINU_CtrlStarDelta_FB_FB_3402_S71500","SINU_CtrlStarDelta_FB_3402_S71500"},
                {"SINU_NcActivateBlockSearch_FB_FB_3425_S71500","SINU_NcActivateBlockSearch_FB_3425_S71500"},
                {"SINU_NcAssignInterrupt_FB_FB_3409_S71500","SINU_NcAssignInterrupt_FB_3409_S71500"},
                {"SINU_NcCancelAlarms_FB_FB_3423_S71500","SINU_NcCancelAlarms_FB_3423_S71500"},
                {"SINU_NcCreateCuttingEdge_FB_FB_3410_S71500","SINU_NcCreateCuttingEdge_FB_3410_S71500"},
                {"SINU_NcCreateCuttingEdgeWithD_FB_FB_3424_S71500","SINU_NcCreateCuttingEdgeWithD_FB_3424_S71500"},
                {"SINU_NcCreateMultitool_FB_FB_3432_S71500","SINU_NcCreateMultitool_FB_3432_S71500"},
                {"SINU_NcCreateTool_FB_FB_3411_S71500","SINU_NcCreateTool_FB_3411_S71500"},
                {"SINU_NcCreateToolByName_FB_FB_3418_S71500","SINU_NcCreateToolByName_FB_3418_S71500"},
                {"SINU_NcDeleteCuttingEdge_FB_FB_3422_S71500","SINU_NcDeleteCuttingEdge_FB_3422_S71500"},
                {"SINU_NcDeleteMultitool_FB_FB_3433_S71500","SINU_NcDeleteMultitool_FB_3433_S71500"},
                {"SINU_NcDeleteTool_FB_FB_3412_S71500","SINU_NcDeleteTool_FB_3412_S71500"},
                {"SINU_NcGetToolNumber_FB_FB_3426_S71500","SINU_NcGetToolNumber_FB_3426_S71500"},
                {"SINU_NcLogin_FB_FB_3413_S71500","SINU_NcLogin_FB_3413_S71500"},
                {"SINU_NcLogout_FB_FB_3414_S71500","SINU_NcLogout_FB_3414_S71500"},
                {"SINU_NcMoveTool_FB_FB_3421_S71500","SINU_NcMoveTool_FB_3421_S71500"},
                {"SINU_NcPositionMagazine_FB_FB_3427_S71500","SINU_NcPositionMagazine_FB_3427_S71500"},
                {"SINU_NcPositionMultitool_FB_FB_3434_S71500","SINU_NcPositionMultitool_FB_3434_S71500"},
                {"SINU_NcReconfigureMachineData_FB_FB_3440_S71500","SINU_NcReconfigureMachineData_FB_3440_S71500"},
                {"SINU_NcReset_FB_FB_3441_S71500","SINU_NcReset_FB_3441_S71500"},
                {"SINU_NcResetActiveToolStatus_FB_FB_3429_S71500","SINU_NcResetActiveToolStatus_FB_3429_S71500"},
                {"SINU_NcResetMonitoringValues_FB_FB_3430_S71500","SINU_NcResetMonitoringValues_FB_3430_S71500"},
                {"SINU_NcRetractTool_FB_FB_3436_S71500","SINU_NcRetractTool_FB_3436_S71500"},
                {"SINU_NcSearchLoadingLocation_FB_FB_3419_S71500","SINU_NcSearchLoadingLocation_FB_3419_S71500"},
                {"SINU_NcSearchLocation_FB_FB_3420_S71500","SINU_NcSearchLocation_FB_3420_S71500"},
                {"SINU_NcSearchMultitoolLocation_FB_FB_3435_S71500","SINU_NcSearchMultitoolLocation_FB_3435_S71500"},
                {"SINU_NcSearchTool_FB_FB_3431_S71500","SINU_NcSearchTool_FB_3431_S71500"},
                {"SINU_NcSelectPartProgram_FB_FB_3416_S71500","SINU_NcSelectPartProgram_FB_3416_S71500"},
                {"SINU_NcSetSemaphore_FB_FB_3415_S71500","SINU_NcSetSemaphore_FB_3415_S71500"},
                {"SINU_NcSetSemaphoreByToa_FB_FB_3446_S71500","SINU_NcSetSemaphoreByToa_FB_3446_S71500"},
                {"SINU_NcSetUserDataActive_FB_FB_3417_S71500","SINU_NcSetUserDataActive_FB_3417_S71500"},
                {"SINU_NcSetWorkpieceCounterInc_FB_FB_3428_S71500","SINU_NcSetWorkpieceCounterInc_FB_3428_S71500"},
                {"SINU_OscillateSpindle_FB_FB_3407_S71500","SINU_OscillateSpindle_FB_3407_S71500"},
                {"SINU_PositionSpindle_FB_FB_3405_S71500","SINU_PositionSpindle_FB_3405_S71500"},
                {"SINU_RequestAsup_FB_FB_3408_S71500","SINU_RequestAsup_FB_3408_S71500"},
                {"SINU_RotateSpindle_FB_FB_3406_S71500","SINU_RotateSpindle_FB_3406_S71500"},
                {"SINU_TraverseIndexingAxis_FB_FB_3404_S71500","SINU_TraverseIndexingAxis_FB_3404_S71500"},
                {"SINU_TraversePosAxis_FB_FB_3403_S71500","SINU_TraversePosAxis_FB_3403_S71500"},
                {"SINU_WriteRecordOverEthernet_FB_FB_3444_S71500","SINU_WriteRecordOverEthernet_FB_3444_S71500"},
                {"SINU_AsyncTransfer_FB_3401_S71500","SINU_AsyncTransfer_FB_FB_3401_S71500"},
                {"SINU_CtrlStarDelta_FB_3402_S71500","SINU_CtrlStarDelta_FB_FB_3402_S71500"},
                {"SINU_NcActivateBlockSearch_FB_3425_S71500","SINU_NcActivateBlockSearch_FB_FB_3425_S71500"},
                {"SINU_NcAssignInterrupt_FB_3409_S71500","SINU_NcAssignInterrupt_FB_FB_3409_S71500"},
                {"SINU_NcCancelAlarms_FB_3423_S71500","SINU_NcCancelAlarms_FB_FB_3423_S71500"},
                {"SINU_NcCreateCuttingEdge_FB_3410_S71500","SINU_NcCreateCuttingEdge_FB_FB_3410_S71500"},
                {"SINU_NcCreateCuttingEdgeWithD_FB_3424_S71500","SINU_NcCreateCuttingEdgeWithD_FB_FB_3424_S71500"},
                {"SINU_NcCreateMultitool_FB_3432_S71500","SINU_NcCreateMultitool_FB_FB_3432_S71500"},
                {"SINU_NcCreateTool_FB_3411_S71500","SINU_NcCreateTool_FB_FB_3411_S71500"},
                {"SINU_NcCreateToolByName_FB_3418_S71500","SINU_NcCreateToolByName_FB_FB_3418_S71500"},
                {"SINU_NcDeleteCuttingEdge_FB_3422_S71500","SINU_NcDeleteCuttingEdge_FB_FB_3422_S71500"},
                {"SINU_NcDeleteMultitool_FB_3433_S71500","SINU_NcDeleteMultitool_FB_FB_3433_S71500"},
                {"SINU_NcDeleteTool_FB_3412_S71500","SINU_NcDeleteTool_FB_FB_3412_S71500"},
                {"SINU_NcGetToolNumber_FB_3426_S71500","SINU_NcGetToolNumber_FB_FB_3426_S71500"},
                {"SINU_NcLogin_FB_3413_S71500","SINU_NcLogin_FB_FB_3413_S71500"},
                {"SINU_NcLogout_FB_3414_S71500","SINU_NcLogout_FB_FB_3414_S71500"},
                {"SINU_NcMoveTool_FB_3421_S71500","SINU_NcMoveTool_FB_FB_3421_S71500"},
                {"SINU_NcPositionMagazine_FB_3427_S71500","SINU_NcPositionMagazine_FB_FB_3427_S71500"},
                {"SINU_NcPositionMultitool_FB_3434_S71500","SINU_NcPositionMultitool_FB_FB_3434_S71500"},
                {"SINU_NcReconfigureMachineData_FB_3440_S71500","SINU_NcReconfigureMachineData_FB_FB_3440_S71500"},
                {"SINU_NcReset_FB_3441_S71500","SINU_NcReset_FB_FB_3441_S71500"},
                {"SINU_NcResetActiveToolStatus_FB_3429_S71500","SINU_NcResetActiveToolStatus_FB_FB_3429_S71500"},
                {"SINU_NcResetMonitoringValues_FB_3430_S71500","SINU_NcResetMonitoringValues_FB_FB_3430_S71500"},
                {"SINU_NcRetractTool_FB_3436_S71500","SINU_NcRetractTool_FB_FB_3436_S71500"},
                {"SINU_NcSearchLoadingLocation_FB_3419_S71500","SINU_NcSearchLoadingLocation_FB_FB_3419_S71500"},
                {"SINU_NcSearchLocation_FB_3420_S71500","SINU_NcSearchLocation_FB_FB_3420_S71500"},
                {"SINU_NcSearchMultitoolLocation_FB_3435_S71500","SINU_NcSearchMultitoolLocation_FB_FB_3435_S71500"},
                {"SINU_NcSearchTool_FB_3431_S71500","SINU_NcSearchTool_FB_FB_3431_S71500"},
                {"SINU_NcSelectPartProgram_FB_3416_S71500","SINU_NcSelectPartProgram_FB_FB_3416_S71500"},
                {"SINU_NcSetSemaphore_FB_3415_S71500","SINU_NcSetSemaphore_FB_FB_3415_S71500"},
                {"SINU_NcSetSemaphoreByToa_FB_3446_S71500","SINU_NcSetSemaphoreByToa_FB_FB_3446_S71500"},
                {"SINU_NcSetUserDataActive_FB_3417_S71500","SINU_NcSetUserDataActive_FB_FB_3417_S71500"},
                {"SINU_NcSetWorkpieceCounterInc_FB_3428_S71500","SINU_NcSetWorkpieceCounterInc_FB_FB_3428_S71500"},
                {"SINU_OscillateSpindle_FB_3407_S71500","SINU_OscillateSpindle_FB_FB_3407_S71500"},
                {"SINU_PositionSpindle_FB_3405_S71500","SINU_PositionSpindle_FB_FB_3405_S71500"},
                {"SINU_RequestAsup_FB_3408_S71500","SINU_RequestAsup_FB_FB_3408_S71500"},
                {"SINU_RotateSpindle_FB_3406_S71500","SINU_RotateSpindle_FB_FB_3406_S71500"},
                {"SINU_TraverseIndexingAxis_FB_3404_S71500","SINU_TraverseIndexingAxis_FB_FB_3404_S71500"},
                {"SINU_TraversePosAxis_FB_3403_S71500","SINU_TraversePosAxis_FB_FB_3403_S71500"},
                {"SINU_WriteRecordOverEthernet_FB_3444_S71500","SINU_WriteRecordOverEthernet_FB_FB_3444_S71500"}
            };
            return listWithPartNames;
        }
        #endregion

        /// <summary>
        /// check the MDD attributes for blocks and parts which shall be loaded
        /// </summary>
        /// <param name="controllerTarget">Controller target.</param>
        /// <param name="part">The part (returned by GetPartFromIECPLInstruction).</param>
        /// <returns>True if block part of instruction shall be copied.</returns>
        private static bool CheckMddAttributesForPLCArrayPart(ICoreObject controllerTarget, ICoreObject part)
        {
            IGeneralBlockSourceData attr = part.TryGetAttributeSet<IGeneralBlockSourceData>();
            if (attr == null)
            {
                // A part without general block attributes cannot be checked against the
                // controller, so it is always accepted.
                return true;
            }

            BlockClass type = attr.BlockType.ToBlockClass();
            if (type == BlockClass.CodeBlockData || type == BlockClass.CodeBlockFunction)
            {
                var mdd = IecplUtilities.GetTargetInfo(controllerTarget).MDD;
                // Support is decided per block class and block number, so one block number can be
                // allowed for one class and refused for another.
                return mdd.EditAttributes.IsSupported(type, attr.Number);
            }
            else
            {
                // Only function and data block classes are filtered by the controller's edit
                // attributes. Every other block class is accepted unchanged.
                return true;
            }
        }


        #region VELVOTROLibraryServicePrivate Members
        ICoreObject VELVOTROLibraryServicePrivate.GetRefObject(ICoreObject libObj, string objName)
        {
            // The explicit interface member forwards to the private lookup, so both entry points
            // share one implementation.
            return GetRefObject(libObj, objName);
        }


        private ICoreObject GetRefObject(ICoreObject libObj, string objName)
        {
            return m_LibraryContentService.GetRefObject(libObj, objName);
        }

        private ICoreObject GetPartFromIECPLInstruction(ICoreObject instructionOrProxyData, XmlNode node, ICoreObject controllerTarget, bool ignoreAvailability)
        {
            // A null node means no reference entry matched, so no part is returned.
            if (node == null)
                return null;
            ICoreObject instruction = PLCLibraryUtilities.GetInstructionFromProxy(instructionOrProxyData);

            XmlAttribute codeAttribute = node.Attributes["Code"];
            XmlAttribute definedInAttribute = node.Attributes["DefinedIn"];
            // The "Code" attribute is required on the node. A node without it throws here, whereas
            // a missing "DefinedIn" attribute is allowed.
            string partName = codeAttribute.Value;

            var refObject = instruction; // default is the library instruction itself
            if (definedInAttribute != null)
            {
                // When the reference node names a defining element, the part is looked up in the
                // versioned owner, including its dependencies. If no owner is found, the lookup
                // falls back to the instruction itself.
                var versionedLibInstructionProxyData = GetLibraryTargetBlockOwnerProxyIncludingDependOn(instruction, partName);
                if (versionedLibInstructionProxyData != null)
                {
                    refObject = versionedLibInstructionProxyData;
                }
            }

            var retval = GetRefObject(refObject, partName);
            // Provide support for copying IDBs, copying UDTs and Affected UDT's
            if (retval != null && ignoreAvailability == false)
            {
                // A function or data block part whose number the controller's edit attributes do
                // not support is dropped here. The caller then sees null, exactly as if the part
                // did not exist.
                if (!CheckMddAttributesForPLCArrayPart(controllerTarget, retval))
                {
                    return null;
                }

                // Do not copy DBs of FBs associated with sets of condition monitoring instructions
                // For the IDBs attached to sets of condition monitoring instrutcions, instead of copying the IDB,
                // only the information for the current sequence that is stored in the corresponding instance of 
                // the condition monitoring instruction should be changed!
                // If there exists an IDB in the project, there is no need to copy the IDB from the library (below in method RefreshLibraryElementVersions()
                // we only search for the part in the library which is independent of the project, but do not create a copy in the project/PLC data type.
                // therefore, in the PLC programming editor it looks like nothing happens. instead of sequences part lists are shown in flex view for the IDBs.
                if (retval.IsTypeOf(CodeBlockData.FullName))
                {
                    var generalAttrs = instruction.GetAttributeSet<IGenericInterfaceData>();
                    if (generalAttrs.TemplateParameter != null)
                    {
                        foreach (TemplateParameter par in generalAttrs.TemplateParameter)
                        {
                            if (par.Type == TemplateType.IOParameterType)
                            {
                                // Only IO parameter templates placed as a parameter or a local
                                // variable are checked. Templates in other positions never cause
                                // the instance data part to be dropped.
                                if (par.Pos == TemplatePos.Parameter || par.Pos == TemplatePos.Localvariable)
                                {
                                    var libObjType = instruction.GetAttributeSet<ICoreTypeObjectAttributes>();
                                    var types = GetTemplateParameterTypeValues(node.ParentNode, par.Name, null, null, partName, libObjType.VersionId.ToString(), controllerTarget, null, LibraryElementNamespace.Plc, instruction, false);
                                    // Only a template parameter that resolves to exactly one type,
                                    // and that type is a PLC data type, suppresses the part. Zero
                                    // or several resolved types leave the part to be returned.
                                    if (types.Count == 1 && PlcTypeClass.Udt == types[0].TypeClass)
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retval;
        }
        #endregion

        #region VELVOTROLibraryServiceInternal Members
        public ICoreObject GetPartFromIECPLInstruction(ICoreObject instruction, IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler, ICoreObject controllerTarget)
        {
            if (instruction == null)
                throw new ArgumentNullException("instruction");
            if (typeOfCompiler == null)
                throw new ArgumentNullException("typeOfCompiler");
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");

            var libInstructionAttr = instruction.GetAttributeSet<IGenericInterfaceData>();
            // The reference node is chosen by parameter and operation signatures together with the
            // compiler type and the controller. A null node makes the lookup below return null.
            XmlNode node = GetReferenceNode(libInstructionAttr, paramName, paramType, operationName, operationType, typeOfCompiler, controllerTarget);
            return GetPartFromIECPLInstruction(instruction, node, controllerTarget, false);
        }

        public ICoreObject GetPartFromIECPLInstruction(ICoreObject instruction, string partName, ICoreObject controllerTarget)
        {
            return GetPartFromIECPLInstruction(instruction, partName, controllerTarget, false);
        }

        public ICoreObject GetPartFromIECPLInstruction(ICoreObject instruction, BlockClass bt, int number, ICoreObject controllerTarget)
        {
            if (instruction == null)
                throw new ArgumentNullException("instruction");
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");

            // The visible parts of the instruction itself are searched first. Dependent
            // instructions are searched only when none of those parts matches.
            using (var coreObjectCollection = instruction.GetLinkedObjects(LibraryTypeData.VisibleParts, GetLinkedObjectsFlags.OneDirection))
            {
                for (var idx = 0; idx < coreObjectCollection.Count; idx++)
                {
                    var part = coreObjectCollection[idx].TryGetAttributeSet<IGeneralBlockSourceData>();
                    // A part matches only when both the number and the block type match. The types
                    // are compared as integers because they are different enum types that share
                    // values.
                    if (part != null && number == part.Number && (int)bt == (int)part.BlockType)
                    {
                        XmlNode node = GetReferenceNodeByName(instruction, part.OriginalPartName, LCSDefines.GetLibraryPLCFamily(controllerTarget));
                        // A matching part without a reference node for the controller's family is
                        // skipped, and the search continues with the next part.
                        if (node != null)
                        {
                            return GetPartFromIECPLInstruction(instruction, node, controllerTarget, false);
                        }
                    }
                }
            }

            // Only dependencies that are instructions are searched. Other dependent library
            // elements are ignored.
            using (var coreObjectCollection = instruction.GetLinkedObjects(CoreLibraryType.DependsOn, GetLinkedObjectsFlags.OneDirection))
            {
                foreach (ICoreObject coreObject in coreObjectCollection)
                {
                    if (coreObject.IsTypeOf(IECPLInstructionData.FullName))
                    {
                        using (var coreVarObjectCollection = coreObject.GetLinkedObjects(LibraryTypeData.VisibleParts, GetLinkedObjectsFlags.OneDirection))
                        {
                            for (var idx = 0; idx < coreVarObjectCollection.Count; idx++)
                            {
                                var part = coreVarObjectCollection[idx].TryGetAttributeSet<IGeneralBlockSourceData>();
                                if (part != null && number == part.Number && (int)bt == (int)part.BlockType)
                                {
                                    String originalPartName = part.OriginalPartName;

                                    XmlNode node = GetReferenceNodeByName(coreObject, originalPartName, LCSDefines.GetLibraryPLCFamily(controllerTarget));
                                    if (node != null)
                                    {
                                        // A match in a dependency is resolved by name through the
                                        // requesting instruction, not through the dependency where
                                        // it was found, so the availability checks still apply.
                                        return GetPartFromIECPLInstruction(instruction, originalPartName, controllerTarget);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null means no part with this block type and number exists in the instruction or its
            // dependencies for this controller.
            return null;
        }

        #endregion
    }
}
