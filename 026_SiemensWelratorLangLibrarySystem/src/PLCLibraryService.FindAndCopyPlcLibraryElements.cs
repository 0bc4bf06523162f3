/*
 * Finds library elements for a controller target and copies them, along with the library elements
 * they depend on, into the project. Lookups hand off to m_LibraryContentService and wrap any core
 * object found in a PLCLibraryElement, returning null when nothing matches. The public copy
 * methods check their arguments and then call CopyLibraryObjectToProjectInternal. The dependency
 * helpers walk either the dependent library elements or the callees listed in expando attributes,
 * copy each host, copy the needed part into the copied instruction, and collect the parts reported
 * as changed. ImportXml reads a SysLibVersions document, stores the element and library versions,
 * and can then clean up the target.
 */
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    using System;
    using VersionCheckResult = Siemens.Welrator.PlcLanguages.BlockLogic.LVSDefines.VersionCheckResult;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Siemens.Automation.Basics.Diagnostics;
    using Siemens.Automation.CAx.Base.UserGroup.It;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices.Interfaces;
    using Siemens.Automation.DomainServices.Util.BL;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.InternalApi;
    using Siemens.Automation.ObjectFrame.It;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.UMAC.BL;
    using Siemens.Welrator.Lang.BlockHandling.Interfaces;
    using Siemens.Welrator.Lang.Internal;
    using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
    using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
    using Siemens.Welrator.Lang.Make;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.PLInternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Platform.Internal;
    using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
    using Siemens.Welrator.Lang.SwTarget.Internal;
    using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.Interfaces.BlockInterface;
    using Siemens.Welrator.Lang.Types.Interfaces.Document.Supplement;
    using Siemens.Welrator.Lang.Types.Interfaces.TypeResolving;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogicBackend;
    using Siemens.Welrator.PlcLanguages.ExceptionTypes;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.ProjectManager;
    using Siemens.Welrator.PlcLanguages.ProjectPlatform;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal sealed partial class PLCLibraryService : DlcBase, VELVOTROLibraryServicePrivate
    {
        /// <summary>
        /// Expects the reader to sit before the root element. Both version sections come from the
        /// same reader, and an XmlReader only moves forward, so ElementVersions is read before
        /// LibraryVersions. The versions are stored before the optional target cleanup runs.
        /// </summary>
        private void ImportXml(XmlReader reader, ICoreObject controllerTarget, bool cleanStorage, bool cleanTarget)
        {
            reader.Read();

            // The first Read can stop on a node that comes before the root, such as an XML
            // declaration. One more Read is allowed before the start tag is rejected.
            if (reader.Name != "SysLibVersions")
            {
                reader.Read();
            }

            if (reader.Name != "SysLibVersions")
            {
                throw new BlockLogicException("Faulty XML: StartTag is not SysLibVersions!");
            }

            XmlDocument elementVersion = ImportProgramInformationDataXml(reader, "ElementVersions");
            XmlDocument libraryVersion = ImportProgramInformationDataXml(reader, "LibraryVersions");

            // cleanStorage is only passed on here. cleanTarget is checked separately afterwards,
            // so storage always happens before the target is cleaned.
            this.RetrieveAndStoreActiveElementVersions(controllerTarget, elementVersion, libraryVersion, cleanStorage);

            if (cleanTarget)
            {
                this.CleanupControllerTarget(controllerTarget);
            }
        }

        /// <summary>
        /// The final false in the call is the only difference from GetConflictFreePlcSfx, which
        /// makes the same call with true.
        /// </summary>
        public VELVOTROLibraryElement FindPlcLibraryElement(BlockClass blockType, int number, ICoreObject controllerTarget)
        {
            ICoreObject libraryElement = m_LibraryContentService.FindLibraryElement(blockType, number, controllerTarget, false);
            return libraryElement != null ? new PLCLibraryElement(libraryElement, true) : null;
        }

        /// <summary>
        /// Unlike the lookup by type and number, this overload rejects a null controllerTarget
        /// itself before calling the content service.
        /// </summary>
        public VELVOTROLibraryElement GetConflictFreeSfx(Guid typeGuid, ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            ICoreObject libraryElement = m_LibraryContentService.GetConflictFreeSfx(typeGuid, controllerTarget);
            return libraryElement != null ? new PLCLibraryElement(libraryElement, true) : null;
        }

        /// <summary>
        /// Accepts only SFC and SFB. Any other block class throws before any lookup is made.
        /// </summary>
        public VELVOTROLibraryElement GetConflictFreePlcSfx(BlockClass blockType, int number, ICoreObject controllerTarget)
        {
            switch (blockType)
            {
                case BlockClass.SFC:
                case BlockClass.SFB:
                    ICoreObject libraryElement = m_LibraryContentService.FindLibraryElement(blockType, number, controllerTarget, true);
                    return libraryElement != null ? new PLCLibraryElement(libraryElement, true) : null;
                default:
                    throw new BlockLogicException("Blocktype '" + blockType.ToString() + "' is not supported by GetConflictFreeSfx!");
            }
        }

        /// <summary>
        /// Returns the raw core object from the content service without wrapping it in a
        /// PLCLibraryElement.
        /// </summary>
        public ICoreObject FindBlock(BlockClass blockType, int number, ICoreObject controllerTarget)
        {
            return m_LibraryContentService.FindBlock(blockType, number, controllerTarget);
        }

        /// <summary>
        /// A null blockName is rejected here because FindLibElementInternal calls ToUpperInvariant
        /// on it.
        /// </summary>
        public VELVOTROLibraryElement FindPlcLibraryElement(string blockName, ICoreObject controllerTarget, LibraryElementNamespace libNamespace)
        {
            if (blockName == null)
            {
                throw new ArgumentNullException("blockName");
            }

            ICoreObject libraryElement = FindLibElementInternal(blockName, controllerTarget, libNamespace);
            return libraryElement != null ? new PLCLibraryElement(libraryElement, true) : null;
        }

        /// <summary>
        /// The search ignores case because the name is upper-cased first, so "myBlock" and
        /// "MYBLOCK" find the same element.
        /// </summary>
        private ICoreObject FindLibElementInternal(string blockName, ICoreObject controllerTarget, LibraryElementNamespace libNamespace)
        {
            string canonicalBlockName = blockName.ToUpperInvariant();
            ICoreObject libraryElement = m_LibraryContentService.FindLibraryElement(canonicalBlockName, controllerTarget, libNamespace);

            // While PlcLibraryGeneration is running, a miss is treated as an element being built
            // before the elements it uses, and an exception is thrown. In that case the fallback
            // search below never runs.
            if (null == libraryElement && ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                throw new BlockLogicException("Searching for LibraryElement: '" + blockName + "'. This seems to be an element, which is used by other elements. " +
                    "Please create such elements first and change order in *.libProj (obsolete: use DirectoryOrder.xml and FileOrder.xml)");
            }

            // The fallback search by code block name is skipped for identifiers that contain
            // "GUID:" or start with "DVER:". These checks run on the upper-cased name, so
            // lower-case prefixes in the input are caught too.
            if (null == libraryElement && !canonicalBlockName.Contains("GUID:") && !canonicalBlockName.StartsWith("DVER:"))
            {
                libraryElement = m_LibraryContentService.FindLibraryElementByS7CodeBlockName(canonicalBlockName, controllerTarget);
            }

            return libraryElement;
        }

        /// <summary>
        /// Only the type is needed, so the version GUID returned by the content service is thrown
        /// away.
        /// </summary>
        public VELVOTROLibraryElement FindPlcType(Guid typeGuid, ICoreObject controllerTarget)
        {
            Guid dummy;
            ICoreObject foundType = m_LibraryContentService.FindTypeByTypeGuid(typeGuid, controllerTarget, out dummy);
            return foundType != null ? new PLCLibraryElement(foundType, true) : null;
        }

        /// <summary>
        /// If DisableInvalidVersionIdLookup is set, the version is checked first with an empty type
        /// id. Any result other than Ok returns null without searching. If the flag is not set, the
        /// search runs directly.
        /// </summary>
        public VELVOTROLibraryElement FindPlcTypeByVersionGuid(Guid versionGuid, ICoreObject controllerTarget)
        {
            if (DisableInvalidVersionIdLookup)
            {
                LVSDefines.VersionCheckResult check = this.CheckElementVersion(controllerTarget, PlcLibElementTypeId.Empty, versionGuid, null);
                if (check != VersionCheckResult.Ok)
                {
                    /* ignore this byversion search, cause the version or type is unknown. */
                    return null;
                }
            }

            ICoreObject foundType = m_LibraryContentService.FindTypeByVersionGuid(versionGuid, controllerTarget);
            return foundType != null ? new PLCLibraryElement(foundType, true) : null;
        }

        /// <summary>
        /// Goes through the instruction's visible parts, filtered by version. It returns the first
        /// code block part that meets four conditions: its block type and number match; its name
        /// maps to a non-empty type GUID for the given PLC family; and a reference node exists
        /// under its original part name. If no part qualifies it returns null. The using block
        /// disposes the part collection even when the method returns from inside the loop.
        /// </summary>
        private ICoreObject GetSfxFromInstruction(ICoreObject instruction, String plc, BlockClass type, int number)
        {
            using (ICoreObjectCollection instructionParts = instruction.GetLinkedObjects(LibraryTypeData.VisibleParts, GetLinkedObjectsFlags.FilterByVersion))
            {
                foreach (ICoreObject instructionPart in instructionParts)
                {
                    if (instructionPart.IsTypeOf(CodeBlockData.FullName))
                    {
                        var codeBlockData = instructionPart.GetAttributeSet<IGeneralBlockSourceData>();
                        if (codeBlockData.BlockType == type.ToBlockType() && number == codeBlockData.Number)
                        {
                            string blockName = codeBlockData.CoreObject.GetName();
                            Guid sfxTypeGuid = this.m_LibraryContentService.LibraryVersionService.LCSResourceManager.GetTypeGuidByS7CodeBlockNameForTypes(blockName, plc);
                            if (sfxTypeGuid != Guid.Empty)
                            {
                                IGeneralBlockSourceData referencedCodeBlockData = instructionPart.GetAttributeSet<IGeneralBlockSourceData>();
                                XmlNode node = GetReferenceNodeByName(instruction, referencedCodeBlockData.OriginalPartName, plc);
                                if (node != null)
                                {
                                    return instructionPart;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a map from SFC number to part for this controller target. A number is left out
        /// when its type GUID resolves to no type, or when the type has no matching part. The keys
        /// come from a dictionary, so they are unique and Add cannot hit a duplicate.
        /// </summary>
        Dictionary<int, ICoreObject> VELVOTROLibraryServiceInternal.GetSFCList(ICoreObject controllerTarget)
        {
            var foundSfcList = new Dictionary<int, ICoreObject>();
            string plc = LCSDefines.GetLibraryPLCFamily(controllerTarget);

            // The resource manager supplies the number-to-type-GUID map for this target. Each GUID
            // is looked up as a type before its parts are searched.
            IDictionary<int, Guid> sfxNumTypeGuidHt = m_LibraryContentService.LibraryVersionService.LCSResourceManager.SfcNumHtTypeGuidHt(controllerTarget);
            foreach (int number in sfxNumTypeGuidHt.Keys)
            {
                Guid typeVersionGuid;
                ICoreObject type = this.m_LibraryContentService.FindTypeByTypeGuid(sfxNumTypeGuidHt[number], controllerTarget, out typeVersionGuid);
                if (type != null)
                {
                    ICoreObject sfcPart = this.GetSfxFromInstruction(type, plc, BlockClass.SFC, number);
                    if (sfcPart != null)
                    {
                        foundSfcList.Add(number, sfcPart);
                    }
                }
            }

            return foundSfcList;
        }

        /// <summary>
        /// Works the same way as GetSFCList, but for SFB numbers. It loops over key/value pairs, so
        /// no second dictionary lookup is needed for each number.
        /// </summary>
        Dictionary<int, ICoreObject> VELVOTROLibraryServiceInternal.GetSFBList(ICoreObject controllerTarget)
        {
            var foundSfbList = new Dictionary<int, ICoreObject>();
            string plc = LCSDefines.GetLibraryPLCFamily(controllerTarget);

            LcsResourceManager lcsResourceManager = this.m_LibraryContentService.LibraryVersionService.LCSResourceManager;
            IDictionary<int, Guid> sfxNumTypeGuidHt = lcsResourceManager.SfbNumHtTypeGuidHt(controllerTarget);
            foreach (KeyValuePair<int, Guid> numTypeGuid in sfxNumTypeGuidHt)
            {
                int number = numTypeGuid.Key;

                Guid typeVersionGuid;
                ICoreObject type = this.m_LibraryContentService.FindTypeByTypeGuid(numTypeGuid.Value, controllerTarget, out typeVersionGuid);
                if (type != null)
                {
                    ICoreObject sfbPart = this.GetSfxFromInstruction(type, plc, BlockClass.SFB, number);
                    if (sfbPart != null)
                    {
                        foundSfbList.Add(number, sfbPart);
                    }
                }
            }

            return foundSfbList;
        }

        /// <summary>
        /// Copies the library elements that a project part depends on and returns the parts that
        /// changed along the way. For an online software object, the dependencies are listed from
        /// the library part; otherwise they are listed from the project part itself.
        /// </summary>
        private List<ICoreObject> CopyMfbUdtAndSetLink(ICoreObject partInProject, ICoreObject partInLibrary, ICoreObject controllerTarget, bool undertakeVersion,
            IDictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>> patchedBlocksFxFromNumHt)
        {
            List<ICoreObject> patchedParts = new List<ICoreObject>();

            IEnumerable<ICoreObject> usedLibElementList = partInProject.IsTypeOf(OnlineSWObjectData.FullName) ?
                InterfaceModelHelper.EnumerateDependentLibElementsToCopyToPlcOnline(partInLibrary) : InterfaceModelHelper.EnumerateDependentLibElementsToCopyToPlc(partInProject);

            foreach (ICoreObject libIdent in usedLibElementList)
            {
                ICoreObject libHost = libIdent.GetParent();
                // A host that is an instruction is copied first, then the dependent part is copied
                // into that copied instance; only parts flagged as changed are collected. Any
                // other host is copied as a whole.
                if (libHost.IsTypeOf(IECPLInstructionData.FullName))
                {
                    ICoreObject copiedInst = CopyLibraryObjectToProjectInternal(libHost, controllerTarget, undertakeVersion);
                    bool changed;
                    ICoreObject correctedPart = CopyLibraryPartToProject(libIdent, copiedInst, controllerTarget, undertakeVersion, out changed, patchedBlocksFxFromNumHt);
                    if (changed)
                    {
                        patchedParts.Add(correctedPart);
                    }
                }
                else
                {
                    this.CopyLibraryObjectToProjectInternal(libHost, controllerTarget, undertakeVersion);
                }
            }

            // The make level of the project part is set only after all its dependencies have been
            // copied.
            MakeUtilities.SetMakeLevel(partInProject, MakeLevel.NetworkLineOperation, false);
            return patchedParts;
        }

        /// <summary>
        /// Copies each callee recorded on the library part, links it, and returns the callee parts
        /// that changed. The callees are stored as indexed expando attributes. For example,
        /// NumberOfReferencedCallees = 2 leads to reading CalleeRef_0, CalleeName_0, CalleeRef_1
        /// and CalleeName_1.
        /// </summary>
        private List<ICoreObject> CopyReferencedCalleesAndSetLink(ICoreObject projectLibraryTargetProxy, ICoreObject partInLibrary, ICoreObject controllerTarget,
            bool undertakeVersion, IDictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>> patchedBlocksFxFromNumHt)
        {
            List<ICoreObject> patchedParts = new List<ICoreObject>();
            var paramAccessor = (IGenericAttributeSet)partInLibrary.GetAttributeSet(typeof(IExpandoInformationData));

            int numberOfCallees = 0;

            string firstCalleeGuid = paramAccessor.GetAttribute("CalleeRef_0") as string;
            // The count is read only when CalleeRef_0 exists. If it does not, the count stays 0
            // and the loop does nothing. When CalleeRef_0 is present, NumberOfReferencedCallees
            // must hold an int, or the cast throws.
            if (firstCalleeGuid != null)
            {
                numberOfCallees = (int)paramAccessor.GetAttribute("NumberOfReferencedCallees");
            }

            IGenericInterfaceData libRefInterface = projectLibraryTargetProxy.GetAttributeSet<IGenericInterfaceData>();

            for (int i = 0; i < numberOfCallees; i++)
            {
                String referencedCalleeGuid = paramAccessor.GetAttribute("CalleeRef_" + i.ToString()) as string;
                String referencedCalleeName = paramAccessor.GetAttribute("CalleeName_" + i.ToString()) as string;
                
                ICoreObject libraryTypeInstruction = partInLibrary.GetLinkedObject(CoreObject.Parent);

                // The parent of the library part is used as the owner only when the target
                // interface's Version text equals "CalleeRef", ignoring case. In every other case,
                // the owner is looked up by callee name, including depends-on links.
                if (libRefInterface.Version.ToString().ToUpperInvariant() != "CalleeRef".ToUpperInvariant())
                {
                    libraryTypeInstruction = GetLibraryTargetBlockOwnerProxyIncludingDependOn(libraryTypeInstruction, referencedCalleeName);
                }

                // Fails with the callee GUID in the message when no owner could be found, before
                // anything is copied for this callee.
                if (libraryTypeInstruction == null)
                {
                    throw new BlockLogicException("Could not find needed library element with VersionGuid '" + referencedCalleeGuid + "'!");
                }

                ICoreObject instructionInProject = CopyLibraryObjectToProjectInternal(libraryTypeInstruction, controllerTarget, undertakeVersion);

                // Only instruction owners get the depends-on link from the proxy and a copy of the
                // named callee part. Other owners are only copied whole.
                if (libraryTypeInstruction.IsTypeOf(IECPLInstructionData.FullName))
                {
                    SetDependsOnLink(projectLibraryTargetProxy, instructionInProject);
                    ICoreObject libraryCallee = this.GetPartFromIECPLInstruction(libraryTypeInstruction, referencedCalleeName, controllerTarget, true);
                    bool changed;
                    ICoreObject changedCallee = CopyLibraryPartToProject(libraryCallee, instructionInProject, controllerTarget, undertakeVersion, out changed, patchedBlocksFxFromNumHt);
                    if (changed)
                    {
                        patchedParts.Add(changedCallee);
                    }
                }
            }

            return patchedParts;
        }

        /// <summary>
        /// The checks run in order: null element, null target, wrong concrete type, then
        /// CanBeCopiedToPlc. Only PLCLibraryElement instances that allow copying reach the internal
        /// copy.
        /// </summary>
        public ICoreObject CopyPlcLibraryObjectToProject(VELVOTROLibraryElement libraryElement, ICoreObject controllerTarget, bool undertakeVersion)
        {
            if (libraryElement == null)
            {
                throw new ArgumentNullException("libraryElement");
            }
            else if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            else if (!(libraryElement is PLCLibraryElement))
            {
                throw new ArgumentException("parameter libraryElement is not type of PLCLibraryElement!");
            }
            else if (((PLCLibraryElement)libraryElement).CanBeCopiedToPlc == false)
            {
                throw new BlockLogicException("libraryElement can not be copied to PLC!");
            }

            return this.CopyLibraryObjectToProjectInternal(libraryElement.CoreObject, controllerTarget, undertakeVersion);
        }

        /// <summary>
        /// An object is accepted if its context root is a library master copy, or if the helper
        /// recognises it as an enabled type or version object. Otherwise an ArgumentException is
        /// thrown.
        /// </summary>
        public ICoreObject CopyCustomerLibraryObjectToProject(ICoreObject libObject, ICoreObject scope, bool undertakeVersion)
        {
            if (libObject == null)
            {
                throw new ArgumentNullException("libObject");
            }
            else if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            ICoreContext coreContext = libObject.Context;
            if ((false == coreContext.EnvironmentRootObject.IsTypeOf(LibraryMasterCopyData.FullName)) &&
              (false == IecplLibraryTypeHelper.EnabledTypeOrVersionCoreObjectType(libObject)))
            {
                throw new ArgumentException("parameter libObject is not type of LibraryMasterCopyData, IECPLByCopyTypeObject, CodeBlockDataByCopyVersionObject or UserTypeDataByCopyVersionObject!");
            }

            return this.CopyLibraryObjectToProjectInternal(libObject, scope, undertakeVersion);
        }

        /// <summary>
        /// Does nothing and throws nothing when the object is null or deleted, or when there is no
        /// parent. Otherwise it adds an IsDerivedFrom link from the object to the parent.
        /// </summary>
        private static void DoCopyOrCreateSystemLibraryElementAndSetDerivedFromLink(ICoreObject objectToInitialize, ICoreObject parent)
        {
            if (objectToInitialize == null || objectToInitialize.IsDeleted)
            {
                return;
            }

            if (parent == null)
            {
                return;
            }

            objectToInitialize.AddLink(CoreObject.IsDerivedFrom, parent);
        }
    }
}
