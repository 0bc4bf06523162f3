/*
 * Rebuilds instruction idents from imported XML. It reuses an ident that already exists for the
 * same library and version GUIDs, otherwise copies the matching library type into the project, and
 * when no type can be used it creates a stub from the XML data alone. CreateInstructionFromXml
 * drives the flow: CreateInstructionWithoutUsageInformationFromXml picks a route, then the ident
 * receives its external cross-reference location and its usage information from
 * XmlImportOfInstructionUsage. Import flags steer the version taken, history keeping,
 * compatible-version linking and stub state. Every route uses the first entry of XRefLocations, so
 * that list must not be empty.
 */
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.PlcLanguagesProject;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Instruction;
using Siemens.Automation.Basics.Collections.Generic;


namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    internal class InstructionRegeneration
    {
        private readonly IIdentManagerPrivate m_IdentManager;
        private readonly XmlImportOfInstructionUsage m_XmlImportOfInstructionUsage;

        public InstructionRegeneration(IIdentManagerPrivate identManager)
        {
            m_IdentManager = identManager;
            m_XmlImportOfInstructionUsage = new XmlImportOfInstructionUsage();
        }

        /// <summary>
        /// Returns null when the library copy yields nothing, and then the location and usage steps
        /// are skipped. The direct cast throws if a non-null ident is not an IdentBl.Instruction.
        /// </summary>
        internal IIdent CreateInstructionFromXml(IdentXmlType identXmlData, ImportExportFlags flags)
        {
            IIdent instructionIdent = CreateInstructionWithoutUsageInformationFromXml(identXmlData, flags);
            var myInstruction = (IdentBl.Instruction)instructionIdent;
            if (myInstruction != null)
            {
                m_IdentManager.ExternalXRefLocationManager.AddLocation(instructionIdent, identXmlData.XRefLocations[0]);
                m_XmlImportOfInstructionUsage.AddUsageInformationToInstructionIdent(myInstruction, identXmlData, flags);
            }

            return instructionIdent;
        }

        private IIdent CreateInstructionWithoutUsageInformationFromXml(IdentXmlType identXmlData, ImportExportFlags flags)
        {
            IIdent instructionIdent;
            
            // The XML access item must be an InstructionXmlType; the direct cast throws otherwise.
            var instData = (InstructionXmlType)identXmlData.Access.Item;
            if (TryGetExistingInstructionIdent(identXmlData, instData, out instructionIdent))
            {
                return instructionIdent;
            }

            // While the system library itself is being created, no library lookup happens and the
            // instruction is always built as a stub.
            if (LibraryHelper.WorkingWithinCreateSysLib(m_IdentManager.WorkingContext))
            {
                return CreateInstructionStubFromXml(identXmlData, flags);
            }

            // The version GUID is tried first, and the library object id is used only when that
            // lookup yields nothing.
            var plcLibraryElement = m_IdentManager.LibService.FindPlcTypeByVersionGuid(instData.VersionId, m_IdentManager.Target)
                ?? m_IdentManager.LibService.FindPlcType(instData.LibraryObjId, m_IdentManager.Target);

            if (plcLibraryElement != null)
            {
                // Without UseLatestVersions, the failsafe check may swap the element for its
                // counterpart in the namespace that matches the current block; with the flag, the
                // element is taken as found.
                if (!flags.HasFlag(ImportExportFlags.UseLatestVersions))
                {
                    plcLibraryElement = FailsafeInstructionCheck(plcLibraryElement);
                }

                // Built-in library types are not copied into the project; they get a stub built
                // from the XML instead.
                if (PLCLibraryUtilities.IsBuiltIn(plcLibraryElement.CoreObject))
                {
                    instructionIdent = CreateInstructionStubFromXml(identXmlData, flags);
                }
                else
                {
                    // True when UseLatestVersions is set and the XML ident is not Upgradable, or
                    // whenever DiscardHistoryVersions is set. For example, UseLatestVersions on an
                    // Upgradable ident without DiscardHistoryVersions gives false.
                    var keepHistory = ((flags.HasFlag(ImportExportFlags.UseLatestVersions) && !identXmlData.IdentState.HasFlag(IdentStates.Upgradable))
                        || (flags.HasFlag(ImportExportFlags.DiscardHistoryVersions)));

                    var copyLibObj = m_IdentManager.LibService.CopyPlcLibraryObjectToProject(plcLibraryElement, m_IdentManager.Target, keepHistory);

                    if (copyLibObj != null)
                    {
                        // If the copy returns null, instructionIdent keeps the null left by
                        // TryGetExistingInstructionIdent and the method returns null.
                        instructionIdent = m_IdentManager.MyIdentFactory.LibrarySubsystem.CreateInstruction(identXmlData.XRefLocations[0], copyLibObj, false);
                    }

                    // Runs after creation because it relinks the new ident to the compatible
                    // version's proxy; with a null ident it does nothing.
                    HandleUploadOfCompatibleVersion(identXmlData, flags, instructionIdent, instData);
                }
            }

            // Reached when neither GUID resolved a library element, so the XML data alone defines
            // the instruction.
            if (plcLibraryElement == null)
            {
                instructionIdent = CreateInstructionStubFromXml(identXmlData, flags);
            }


            return instructionIdent;
        }

        private void HandleUploadOfCompatibleVersion(IdentXmlType identXmlData, ImportExportFlags flags, IIdent ident, InstructionXmlType instData)
        {
            // Only an IInstructionPrivate ident whose XML state is Upgradable, imported with
            // UseLatestVersions, is relinked.
            var instructionPrivate = ident as IInstructionPrivate;
            if (instructionPrivate == null
                || !identXmlData.IdentState.HasFlag(IdentStates.Upgradable)
                || !flags.HasFlag(ImportExportFlags.UseLatestVersions))
            {
                return;
            }

            // The exported CompatibleVersionId is looked up with a "VGUID:" prefix in the IEC
            // namespace, and the type found is copied into the target before the link is set. The
            // state is then assigned exactly Upgradable, replacing any other flags.
            var compatibleVersionProxy = instructionPrivate.LibElementServices.LibraryService.FindAndCopyLibraryType("VGUID:" +
                instData.CompatibleVersionId, m_IdentManager.Target, LibraryElementNamespace.IEC, true);
            instructionPrivate.SetLinkToProxy(compatibleVersionProxy, false);
            ((IdentBl.Ident)instructionPrivate).IdentState = IdentStates.Upgradable;
        }

        /// <summary>
        /// GetOnlyExistentOne finds without creating; a found ident gains the XML's first location
        /// and is returned as it is.
        /// </summary>
        private bool TryGetExistingInstructionIdent(IdentXmlType identXmlData, InstructionXmlType instData, out IIdent instructionIdent)
        {
            instructionIdent = m_IdentManager.IdentRepository.FindInstructionByGuids(instData.LibraryObjId, instData.VersionId, IdentSearchMode.GetOnlyExistentOne);
            if (instructionIdent == null)
            {
                return false;
            }

            instructionIdent.AddLocation(identXmlData.XRefLocations[0]);
            return true;
        }

        private IIdent CreateInstructionStubFromXml(IdentXmlType identXmlData, ImportExportFlags flags)
        {
            var instData = (InstructionXmlType)identXmlData.Access.Item;
            var needsInstance = instData.NeedsInstance;
            var parameters = new ArrayOfLibParameter(instData.Parameter.ToArray());
            // An ident that already exists for these GUIDs is reused with the new location instead
            // of getting a second stub.
            var existingInstructionIdent = m_IdentManager.IdentRepository.FindInstructionByGuids(instData.LibraryObjId, instData.VersionId, IdentSearchMode.GetOnlyExistentOne);
            if (existingInstructionIdent != null)
            {
                existingInstructionIdent.AddLocation(identXmlData.XRefLocations[0]);
                return existingInstructionIdent;
            }
            var stateOfInstructionStub = GetStateOfInstructionStub(identXmlData, flags);
            var emptyBlob = new Automation.ObjectFrame.CoreXmlBlob();
            var location = identXmlData.XRefLocations[0];
            // The stub gets a fresh persistent ref id, the XML name, scope and failsafe flag, the
            // state from GetStateOfInstructionStub and only the first location.
            var newIdentForStub = IdentModelDataProvider.CreateTempIdentData(identXmlData.Name, identXmlData.Scope,
                m_IdentManager.MyIdentFactory.RefIdProvider_PersIdents.GetNewRefId(), identXmlData.Failsafe, null,
                stateOfInstructionStub, new List<CrossRefLocation>{location});
            // Takes the GUIDs, template parameter info, parameters, instance flag and symbol
            // information from the XML; an empty CoreXmlBlob and empty strings fill the remaining
            // data.
            var instructionData = new TempInstructionData(instData.LibraryObjId, instData.VersionId, instData.TemplateParameterInfo, parameters,
                                                        emptyBlob, string.Empty, needsInstance, false, string.Empty, false, null, instData.SymbolInformation, newIdentForStub);
            // The TRef is a block reference to the instruction proxy type, keyed by the version
            // GUID in upper case.
            var tref = IdentManagerInternalHelper.CreateTRef(CoreObjectType.Block, IECPLInstructionProxyData.FullName, 
                instData.VersionId.ToString().ToUpperInvariant(), m_IdentManager);
            return m_IdentManager.MyIdentFactory.LibrarySubsystem.CreatePersInstructionIdent(instructionData, tref, false);
        }

        /// <summary>
        /// MarkMissingInstructionsAsPartiallyDefined overrides the exported state with
        /// PartialExistent; without it the stub keeps the state from the XML.
        /// </summary>
        private static IdentStates GetStateOfInstructionStub(IdentXmlType identXmlData, ImportExportFlags flags)
        {
            if (flags.HasFlag(ImportExportFlags.MarkMissingInstructionsAsPartiallyDefined))
            {
                return IdentStates.PartialExistent;
            }
            return identXmlData.IdentState;
        }

        private VELVOTROLibraryElement FailsafeInstructionCheck(VELVOTROLibraryElement libraryElement)
        {
            // The element counts as failsafe when its library type is "F". The block counts as
            // failsafe only when the context is a code block in the FBD_IEC namespace, so a
            // missing or non-code-block context counts as not failsafe.
            bool elementIsFailsafe = PLCLibraryUtilities.GetType(libraryElement.CoreObject).Equals("F");
            ICodeBlockInternal myCodeBlock = m_IdentManager.Context.ExternalContext.ContextBL as ICodeBlockInternal;
            bool blockIsFailsafe = myCodeBlock != null && myCodeBlock.LibraryElementNamespace == LibraryElementNamespace.FBD_IEC;

            if (elementIsFailsafe == blockIsFailsafe)
            {
                return libraryElement;
            }
            // On a mismatch, an element with the same original name is searched in FBD_IEC for a
            // failsafe block and in WELRATOR otherwise, and the given element is kept when none is
            // found.
            LibraryElementNamespace searchNamespace = blockIsFailsafe
                                                       ? LibraryElementNamespace.FBD_IEC
                                                       : LibraryElementNamespace.WELRATOR;
            var coreLibObjAttributes = libraryElement.CoreObject.GetAttributeSet(typeof (Automation.ObjectFrame.ICoreLibObjectAttributes)) as Automation.ObjectFrame.ICoreLibObjectAttributes;
            if (coreLibObjAttributes == null)
            {
                // The original name is required for the counterpart lookup, so an element without
                // library attributes stops the import.
                throw new IdentManagerException("Library element without ICoreLibObjectAttributes");
            }

            var correspondingElement = m_IdentManager.LibService.FindPlcLibraryElement(coreLibObjAttributes.OriginalName, m_IdentManager.Target, searchNamespace);
            return correspondingElement ?? libraryElement;
        }
    }
}
