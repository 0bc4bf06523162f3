/*
 * Copies library elements from a library into a controller target and keeps an XML record per
 * target of the library parts placed there. CopyLibraryObjectToProjectInternal picks a path from
 * the type of the source context's environment root. Instruction data gets a newly created
 * instruction proxy. Library type data gets a copied and renumbered block. Master copies are
 * either reused from an existing instance or copied into a folder, and enabled types or versions
 * get an instance on the target. CopyLibraryPartProject finds the library type behind an
 * instruction before it copies the part. The XML helpers read the target's ElementTaskCardSettings
 * blob into a LibraryElements document, edit Element and Part nodes keyed by upper-cased version
 * GUID and part name, and write the whole document back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using PlcLibUtils = Siemens.Welrator.PlcLanguages.PLInternal.PLCLibraryUtilities;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal sealed partial class PLCLibraryService : DlcBase, VELVOTROLibraryServicePrivate, VELVOTROLibraryServiceInternal, Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService, VELVOTROLibraryServiceInternalUpgrade, IBusinessLogicObjectFactory, IDeletingHook, ICoreHook, IDeleteHook
    {
        /// <summary>
        /// Copy an element from the project library to the target
        /// </summary>
        /// <param name="libObject">LibraryType or LibraryMasterCopy</param>
        /// <param name="scope">Target or target folder</param>
        /// <param name="undertakeVersion">decides, if the version has to be undertaken when the containing library is undertaken</param>
        private ICoreObject CopyLibraryObjectToProjectInternal(ICoreObject libObject, ICoreObject scope, bool undertakeVersion)
        {
            // Copies go to the target resolved from scope, and the lock check applies to that
            // target. A target in the MDD service's delete-lock set refuses any copy while it is
            // locked.
            ICoreObject target = scope.GetTarget();
            var mdd = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IMDDServiceFactoryInternal>(WorkingContext);
            if (mdd.LibElementDeleteLockedDevices.Contains(target))
            {
                throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("The controllerTarget '" + target.GetName() + "' is locked for library element deletion. The operation 'CopyLibraryObjectToProject' is not allowed within the lock. Please register to events OnLibElementDeletedEvent and LibElementDeletedEvent to handle this szenario and take care of the lock!");
            }

            ICoreObject copy = null;
            ICoreContext src = libObject.Context;
            ICoreContext dst = target.Context;

            // Set only when a new proxy or block is created below. It forces the library and
            // element version to be frozen at the end even when undertakeVersion is false.
            bool newVersionCopied = false;

            // The branches are tested in order and only the first match runs. If none matches,
            // copy stays null and null is returned.
            IObjectTypeInfo typeOfRoot = src.EnvironmentRootObject.GetObjectType();
            if (typeOfRoot.IsTypeOf(IECPLInstructionData.FullName))
            {
                ICoreObject libraryType;
                // When the target scope is not offline, the given library object is used as is.
                // Otherwise it is replaced by the matching type from the destination context's
                // project library.
                if (IsScopeNotOffline(target))
                {
                    libraryType = libObject;
                }
                else
                {
                    libraryType = PlcLibUtils.GetProjectLibraryType(dst, libObject);
                }

                // An instruction proxy already on the target for this library type is returned
                // unchanged. Nothing is created or cached then, and newVersionCopied stays false.
                copy = PlcLibUtils.LibraryTypeAlreadyExists(target, libraryType);

                if (copy == null)
                {
                    newVersionCopied = true;
                    ICoreTypeObjectAttributes srcAttr = libraryType.GetAttributeSet<ICoreTypeObjectAttributes>();
                    // The proxy's core attributes use the upper-cased version GUID as its name and
                    // the library type's name as its author.
                    PEDictionary<string, object> coreAttributes = new PEDictionary<string, object>
                    {
                        { "Name", srcAttr.VersionId.ToString().ToUpperInvariant() },
                        { "Author", libraryType.GetName() }
                    };
                    // All generic interface settings are copied from the library type, together
                    // with its type object id and version id, so the proxy records which library
                    // type and version it came from.
                    IGenericInterfaceData genericInterfaceData = libraryType.GetAttributeSet<IGenericInterfaceData>();
                    PEDictionary<string, object> genIntDataAttr = new PEDictionary<string, object>
                    {
                        { "TemplateParameter", genericInterfaceData.TemplateParameter},
                        { "LibParameter", genericInterfaceData.LibParameter},
                        { "PLCArray", genericInterfaceData.PLCArray},
                        { "InstanceDefaultName", genericInterfaceData.InstanceDefaultName},
                        { "InstanceGlobal", genericInterfaceData.InstanceGlobal },
                        { "InstanceLocal", genericInterfaceData.InstanceLocal },

                        { "InstanceType", genericInterfaceData.InstanceType},
                        { "LibraryObjId", srcAttr.TypeObjectId},
                        { "Version", srcAttr.VersionId}
                    };
                    // MakeUnique is false, so the name from coreAttributes is not altered. The
                    // library type is passed as custom initializer only for an offline scope.
                    CreateParams cp = new CreateParams { MakeUnique = false, Initializer = new PEDictionary<Type, object> { { typeof(ICoreAttributes), coreAttributes }, { typeof(IGenericInterfaceData), genIntDataAttr } }, CustomInitializer = IsScopeNotOffline(target) ? null : (object)libraryType };
                    IObjectTypeInfo codeBlockType = dst.Meta.GetObjectType(CodeBlockData.TypeId);
                    // The proxy is placed in the folder that the folder service selects for the
                    // code block type on this target.
                    ICoreObject instructionFolder = FolderService.GetAppropriateFolder(target, codeBlockType, true);
                    copy = IECPLInstructionProxyData.CreateInstance(dst, instructionFolder, cp);
                    VelvoTroLibTargetAccessInternal plcLib = (VelvoTroLibTargetAccessInternal)target.GetTargetInfo().PlcLibrary;
                    // The new proxy is cached in the target's PLC library under the source version
                    // id.
                    plcLib.CacheInstructionProxy(new PlcLibElementVersionId(srcAttr.VersionId), copy);
                }
            }
            else if (typeOfRoot.IsTypeOf(IECPLLibraryTypeData.FullName))
            {
                // The library type is selected the same way as in the instruction branch.
                ICoreObject libraryType;
                if (IsScopeNotOffline(target))
                {
                    libraryType = libObject;
                }
                else
                {
                    libraryType = PlcLibUtils.GetProjectLibraryType(dst, libObject);
                }

                // If this library type already has a copy in scope, it is reused. Only its
                // dependencies go through CheckRecreateDependencies, and nothing new is copied.
                copy = PlcLibUtils.LibraryTypeAlreadyExists(scope, libraryType);

                if (copy != null)
                {
                    CheckRecreateDependencies(copy);
                }
                else
                {
                    newVersionCopied = true;
                    // The library type's first visible part is the code block that actually gets
                    // copied. Its block class decides below whether a new number is determined.
                    ICoreObject src_codeBlock = libraryType.GetFirstLinkedObject(CoreLibraryObject.VisibleParts, new TypeId[0]);

                    // number stays -1 and createRandomStartNumber stays false unless the data type
                    // path below sets them. Both are passed on to RenumberAndRenameCopiedPart.
                    int number = -1;
                    bool createRandomStartNumber = false;
                    var libraryTypeSrc = src_codeBlock.GetAttributeSet<IGeneralBlockSourceData>();
                    BlockClass blockType = libraryTypeSrc.BlockType.ToBlockClass();

                    var sysFolderService = (Siemens.Welrator.PlcLanguages.BlockLogic.IECPLSystemfolderService)WorkingContext.DlcManager.Load("PlcLanguages.Blocklogic.SystemfolderService");
                    // Every copy made in this branch lands in the target's SystemDataTypeFolder
                    // system folder, whatever its block class.
                    ICoreObject udtFolder = sysFolderService.GetSystemfolder(target, "SystemDataTypeFolder");
                    if (!IsScopeNotOffline(target))
                    {
                        // A new number from DetermineNewNumber is computed only for data types,
                        // only offline, and only on a target that allows version storage. The
                        // source block's number seeds it.
                        if (blockType == BlockClass.DataType && m_LibraryContentService.LibraryVersionService.VersionStorageIsAllowed(target))
                        {
                            int srcNumber = libraryTypeSrc.Number;
                            number = DetermineNewNumber(src_codeBlock, target, out createRandomStartNumber, blockType, srcNumber, udtFolder);
                        }
                        // The initialization scope is active only around CopyObject. So the
                        // callback that creates the system library element and sets the
                        // derived-from link applies to exactly this copy of the source block into
                        // the destination context.
                        using (new PlcLibraryServiceCopyInitialization(dst.Id, src_codeBlock.Id, (c) => { DoCopyOrCreateSystemLibraryElementAndSetDerivedFromLink(c, libraryType); }))
                        {
                            copy = udtFolder.CopyObject(src_codeBlock);
                        }
                    }
                    else
                    {
                        // For a scope that is not offline, the block is created by CreateCopy
                        // instead of the folder copy with its callback.
                        copy = CreateCopy.CreateCopyObject(src_codeBlock, udtFolder);
                    }

                    // The version id is read from the copy, not the source. The copy's IECPL
                    // object is cached under it before any renumbering.
                    Guid versionId = copy.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId;
                    VelvoTroLibTargetAccessInternal plcLib = (VelvoTroLibTargetAccessInternal)target.GetTargetInfo().PlcLibrary;
                    plcLib.CacheLibElement(new PlcLibElementVersionId(versionId), copy.GetIECPLObject());
                    // Renumbering and renaming run after caching and before CopyMfbUdtAndSetLink.
                    // A number of -1 is passed through when none was determined.
                    RenumberAndRenameCopiedPart(copy, null, number, createRandomStartNumber, blockType);

                    // A new, empty map for this call, keyed by block with ushort lists per
                    // TypeClass. It is handed to CopyMfbUdtAndSetLink.
                    Dictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>> patchedBlocksFxFromNumHt = new Dictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>>();
                    
                    CopyMfbUdtAndSetLink(copy, src_codeBlock, target, undertakeVersion, patchedBlocksFxFromNumHt);
                }
            }
            else if (src.EnvironmentRootObject.IsTypeOf(LibraryMasterCopyData.FullName))
            {
                // For a master copy that is an instruction proxy, the library type is looked up by
                // its version GUID with a VGUID: prefix in the project namespace and copied
                // through FindAndCopyLibraryType.
                if (libObject.IsTypeOf(IECPLInstructionProxyData.FullName))
                {
                    var attr = libObject.GetAttributeSet<IGenericInterfaceData>();
                    copy = FindAndCopyLibraryType("VGUID:" + attr.Version.ToString(), target, LibraryElementNamespace.Project, undertakeVersion);
                }
                else
                {
                    IEnumerable<IInstanceObject> projectLibInstanzes = null;

                    // search current engineering version to ensure that definitely an existing project library type instance is inserted
                    IByCopyInstanceObject instanceProgramUnit = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(libObject);
                    // An existing instance of the same engineering version inside the target is
                    // preferred over a new copy. If the version lives in the project library it is
                    // used directly; otherwise the matching version in the target's persistence is
                    // looked up.
                    if (instanceProgramUnit != null && instanceProgramUnit.HasVersion())
                    {
                        IVersionObject version = instanceProgramUnit.GetVersion();
                        if (version.CoreObject.IsInProjectLibrary())
                        {
                            projectLibInstanzes = version.GetInstancesInside((IBrowsable)target);
                        }
                        else if (PlcLibUtils.TryGetCorrespondingVersionInTargetPersistence(version, target, out version))
                        {
                            projectLibInstanzes = version.GetInstancesInside((IBrowsable)target);
                        }
                    }

                    if (projectLibInstanzes != null && projectLibInstanzes.Any())
                    {
                        // Only the first instance found is returned; any others are ignored.
                        copy = projectLibInstanzes.ElementAt(0).CoreObject;
                    }
                    else
                    {
                        // decide how to handle name conflicts
                        ConflictResolution cr = ConflictResolution.None;
                        // A same-named block already on the target leads to AutoRename only if it
                        // is a by-copy instance that is in work. Every other case copies with
                        // ConflictResolution.None.
                        ICoreObject blockInWork = ((IBusinessLogicObject)target.GetTargetInfo().Lookup.FindBlockByName(null, libObject.GetName(), BlockClass.Undefined))?.CoreObject;
                        if (blockInWork != null)
                        {
                            IByCopyInstanceObject instanceOfWork = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(blockInWork);
                            if (instanceOfWork != null && instanceOfWork.IsInWork())
                            {
                                cr = ConflictResolution.AutoRename;
                            }
                        }

                        // The destination folder is chosen from scope, not from the target, for
                        // the object's own type.
                        ICoreObject destFolder = FolderService.GetAppropriateFolder(scope, libObject.GetObjectType(), false);
                        ICopyParams copyParams = new CopyParams(destFolder);
                        copyParams.Add(new ICoreObject[] { libObject });
                        copyParams.ConflictResolver = new CopyMoveConflictResolver(dst, cr);
                        ICoreObject[] coreObjectArray = dst.CopyObjects(copyParams);
                        // A null result from CopyObjects leaves copy null. Otherwise the first
                        // copied object is the result.
                        if (coreObjectArray != null)
                            copy = coreObjectArray[0];
                    }
                }
            }
            else if (IecplLibraryTypeHelper.EnabledTypeOrVersionCoreObjectType(libObject))
            {
                // An enabled type or version without a visible part produces no copy.
                ICoreObject visiblePart = IecplLibraryTypeHelper.GetVisiblePartFromCoreObjectInLibrary(libObject, false);
                if (visiblePart != null)
                {
                    ICoreObject destFolder = FolderService.GetAppropriateFolder(scope, visiblePart.GetObjectType(), false);
                    var library = (ILibraryTypeHelperCommonFacade)LibraryTypeHelperFacade.Instance;
                    // Instead of a plain copy, the library type helper returns an existing
                    // instance in the destination folder or creates one.
                    IInstanceObject newInst = library.GetOrCreateInstanceOfCoreObjectInLibraryOnTarget(libObject, (IBrowsable)destFolder);
                    if (newInst != null)
                        copy = newInst.CoreObject;
                }
            }

            // && binds tighter than ||. So freezing happens whenever a new element was copied, or
            // when undertakeVersion is set, a copy exists and the source root is library type
            // data. The ids come from libObject, not from the resolved library type.
            if (newVersionCopied || undertakeVersion && copy != null && src.EnvironmentRootObject.IsTypeOf(IECPLLibraryTypeData.FullName))
            {
                ICoreTypeObjectAttributes attr = libObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                m_LibraryContentService.FreezeLibAndElementVersion(target, attr.TypeObjectId, attr.VersionId, undertakeVersion);
            }
            return copy;
        }

        /// <summary>
        /// The arguments are checked first: the null checks, then libraryPart must be a code block
        /// and instruction must implement IInstructionInternal. Each failure throws the matching
        /// argument exception.
        /// </summary>
        public ICoreObject CopyLibraryPartProject(ICoreObject libraryPart, IInstruction instruction, ICoreObject controllerTarget, bool undertakeVersion)
        {
            if (instruction == null)
                throw new ArgumentNullException("instruction");
            if (libraryPart == null)
                throw new ArgumentNullException("libraryPart");
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");

            if (!libraryPart.IsTypeOf(CodeBlockData.FullName))
                throw new ArgumentException(string.Format("Argument is not a '{0}'", CodeBlockData.FullName), "libraryPart");
            if (!(instruction is IInstructionInternal))
                throw new ArgumentException("Argument is not a 'IInstructionInternal'", "instruction");
            // The library proxy linked to the instruction is preferred. Only when it is missing or
            // a TRef is the library type found and copied by the instruction's version GUID.
            ICoreObject libraryType = ((IInstructionInternal)instruction).GetLinkedLibraryProxy();

            if (libraryType == null || libraryType.IsTRef)
            {
                libraryType = FindAndCopyLibraryType("VGUID:" + instruction.VersionId.ToString(), controllerTarget, LibraryElementNamespace.Project, undertakeVersion);
            }

            // If the fallback also gives nothing usable, null is returned and no part is copied.
            if (libraryType == null || libraryType.IsTRef)
                return null;
            return CopyLibraryPartToProject(libraryPart, libraryType, controllerTarget, undertakeVersion);
        }

        /// <summary>
        /// Returns the named system folder when the part maps to a system block folder name.
        /// Returns null when that name is null or empty.
        /// </summary>
        private ICoreObject GetAppropriateParent(ICoreObject controllerTarget, ICoreObject part)
        {
            string systemBlockFolderName = PlcLibUtils.GetSystemBlockFolderName(part);

            if (!string.IsNullOrEmpty(systemBlockFolderName))
            {
                return IECPLSystemfolderService.GetSystemfolder(controllerTarget, systemBlockFolderName);
            }
            return null;
        }

        /// <summary>
        /// Builds an empty LibraryElements document stamped with the current storage version. It is
        /// used whenever the stored settings cannot be reused.
        /// </summary>
        private static XmlDocument InitializeLibraryPartInformation()
        {
            var document = new XmlDocument();
            var elements = document.CreateElement("LibraryElements");
            elements.SetAttribute("StorageVersion", s_LibraryPartInformationsVersion);
            document.AppendChild(elements);
            return document;
        }

        /// <summary>
        /// Falls back to a new empty document when there is no allowed program information data,
        /// the blob is missing or empty, no LibraryElements node exists, or the StorageVersion
        /// differs from the current one.
        /// </summary>
        private XmlDocument GetLibraryPartInformations(ICoreObject controllerTarget)
        {
            XmlDocument document;
            CoreXmlBlob xmlBlob = null;
            var progInfoData = m_LibraryContentService.LibraryVersionService.GetProgramInformationDataBLIfAllowed(controllerTarget);
            if (progInfoData != null)
                xmlBlob = progInfoData.ElementTaskCardSettings;

            if (xmlBlob != null && xmlBlob.Length > 0)
            {
                document = xmlBlob.LoadAsXmlDocument();

                // The XPath //LibraryElements searches the whole document and takes the first
                // match.
                var elements = (XmlElement)document.SelectSingleNode("//LibraryElements");
                if (elements != null)
                {
                    // Test if document has the current storage version, otherwise create a new one
                    if (s_LibraryPartInformationsVersion != elements.GetAttribute("StorageVersion"))
                    {
                        // create new one
                        document = InitializeLibraryPartInformation();
                    }
                }
                else
                {
                    // create new one
                    document = InitializeLibraryPartInformation();
                }
            }
            else
            {
                // create new one
                document = InitializeLibraryPartInformation();
            }

            return document;
        }

        /// <summary>
        /// Removes the named Part under the Element for this version GUID and drops the Element
        /// once it has no child nodes. The settings are written back even if nothing matched, which
        /// stores the loaded or newly initialized document.
        /// </summary>
        private void DeleteLibraryPartNode(ICoreObject controllerTarget, string versionGuid, string name)
        {
            // Version GUIDs are stored upper-cased, so the argument is upper-cased before any
            // lookup.
            versionGuid = versionGuid.ToUpperInvariant();

            var partInformation = GetLibraryPartInformations(controllerTarget);
            var versionSet = FindChildElement(partInformation.SelectSingleNode("//LibraryElements"), "Element", "VersionGuid", versionGuid);

            if (versionSet != null)
            {
                var partSet = FindChildElement(versionSet, "Part", "Name", name);
                if (partSet != null)
                {
                    versionSet.RemoveChild(partSet);
                }

                // An Element left without children is removed, so empty version entries are not
                // kept.
                if (!versionSet.HasChildNodes)
                {
                    var documentElement = (XmlElement)partInformation.SelectSingleNode("//LibraryElements");
                    documentElement.RemoveChild(versionSet);
                }
            }

            SetElementTaskCardSettingsIfAllowed(controllerTarget, partInformation);
        }

        /// <summary>
        /// Creates or updates the Part entry for one library part and records both block numbers.
        /// For example, orgNum 5 and actNum 17 give OriginalNumber="5" and ActualNumber="17".
        /// </summary>
        private void StoreLibraryPartNode(ICoreObject controllerTarget, string versionGuid, string name, BlockClass blockType, int orgNum, int actNum)
        {
            versionGuid = versionGuid.ToUpperInvariant();

            var libPartInformations = GetLibraryPartInformations(controllerTarget);
            XmlElement partSet;

            var versionSet = FindChildElement(libPartInformations.SelectSingleNode("//LibraryElements"), "Element", "VersionGuid", versionGuid);
            if (versionSet != null)
            {
                partSet = FindChildElement(versionSet, "Part", "Name", name);
                // Name and BlockType are set only when the Part is created. An existing Part keeps
                // its stored BlockType, while the numbers below are always overwritten.
                if (partSet == null)
                {
                    partSet = libPartInformations.CreateElement("Part");
                    partSet.SetAttribute("Name", name);
                    partSet.SetAttribute("BlockType", blockType.ToString());
                    versionSet.AppendChild(partSet);
                }
            }
            else
            {
                // With no Element for this GUID yet, a new Element holding one Part is appended
                // under LibraryElements.
                var documentElement = (XmlElement)libPartInformations.SelectSingleNode("//LibraryElements");
                versionSet = libPartInformations.CreateElement("Element");
                versionSet.SetAttribute("VersionGuid", versionGuid);
                partSet = libPartInformations.CreateElement("Part");
                partSet.SetAttribute("Name", name);
                partSet.SetAttribute("BlockType", blockType.ToString());
                versionSet.AppendChild(partSet);
                documentElement.AppendChild(versionSet);
            }

            partSet.SetAttribute("OriginalNumber", orgNum.ToString());
            partSet.SetAttribute("ActualNumber", actNum.ToString());

            SetElementTaskCardSettingsIfAllowed(controllerTarget, libPartInformations);
        }

        /// <summary>
        /// Clears the stored number information by writing an empty blob to the target's settings,
        /// when the library version service allows access.
        /// </summary>
        public void ResetNumberStorage(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");

            SetElementTaskCardSettingsIfAllowed(controllerTarget, null);
        }

        /// <summary>
        /// Does nothing when no program information data is available or allowed for the target.
        /// Otherwise it replaces ElementTaskCardSettings with a new blob, which stays empty when
        /// settingsDocument is null.
        /// </summary>
        private void SetElementTaskCardSettingsIfAllowed(ICoreObject controllerTarget, XmlDocument settingsDocument)
        {
            var progBL = m_LibraryContentService.LibraryVersionService.GetProgramInformationDataBLIfAllowed(controllerTarget);
            if (progBL == null)
            {
                return;
            }

            CoreXmlBlob settingsXmlBlob = new CoreXmlBlob();

            if (settingsDocument != null)
            {
                settingsXmlBlob.SaveFromXmlDocument(settingsDocument);
            }

            progBL.ElementTaskCardSettings = settingsXmlBlob;
        }

        /// <summary>
        /// Walks from the library instruction over DependsOnInverse links to dependent elements,
        /// then to their DerivesTo instruction proxies on this controller target, then to those
        /// proxies' DerivesTo code blocks. Each live function or function block is asked to patch
        /// calls that use numInBinary to use newNum for blockType.
        /// </summary>
        private static List<Siemens.Welrator.PlcLanguages.BlockLogic.CallUpdateInfo> RenumerationPatchOfAlreadyCopiedParts(ICoreObject libraryInstruction, BlockClass blockType, int numInBinary, int newNum,
            ICoreObject controllerTarget, bool postphonePossible, IDictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>> patchedBlocksFxFromNumHt)
        {
            // The returned list is whatever the most recent PatchCall produced, or empty when no
            // block qualified.
            var result = new List<Siemens.Welrator.PlcLanguages.BlockLogic.CallUpdateInfo>();
            using (var dependsOnInverseLinks = libraryInstruction.GetLinkedObjects(CoreLibraryType.DependsOnInverse, GetLinkedObjectsFlags.OnlyNonDeletedLinks))
            {
                foreach (ICoreObject clone in dependsOnInverseLinks)
                {
                    using (var deriveToLinks = clone.GetLinkedObjects(CoreLibraryType.DerivesTo, GetLinkedObjectsFlags.OnlyNonDeletedLinks))
                    {
                        foreach (ICoreObject instruction in deriveToLinks)
                        {
                            if (instruction.IsTypeOf(IECPLInstructionProxyData.FullName))
                            {
                                ICoreObject controllerTargetOfInstruction = instruction.GetLinkedObject(CoreLibraryType.Target);
                                // Proxies on other targets are skipped; the linked target object
                                // is compared by reference.
                                if (controllerTargetOfInstruction == controllerTarget)
                                {
                                    using (var deriveToLinksOfInstructions = instruction.GetLinkedObjects(CoreLibraryType.DerivesTo, GetLinkedObjectsFlags.OnlyNonDeletedLinks))
                                    {
                                        foreach (ICoreObject codeBlock in deriveToLinksOfInstructions)
                                        {
                                            if (codeBlock.IsTypeOf(CodeBlockData.FullName))
                                            {
                                                var CoreAttrsBlock = codeBlock.GetCoreAttributes();

                                                // Blocks that are being deleted or are already
                                                // deleted are skipped.
                                                if (!CoreAttrsBlock.IsDeleting && !CoreAttrsBlock.IsDeleted)
                                                {
                                                    var attribBlock = codeBlock.GetAttributeSet<IGeneralBlockSourceData>();
                                                    if (attribBlock.BlockType == BlockType.FunctionBlock || attribBlock.BlockType == BlockType.Function)
                                                    {
                                                        var callPatcher = CreateCallPatcher(codeBlock);

                                                        // Each qualifying block gets one update entry with
                                                        // both numbers cast to ushort. For example,
                                                        // numInBinary 3 and newNum 12 map calls of that
                                                        // block class from 3 to 12.
                                                        List<Siemens.Welrator.PlcLanguages.BlockLogic.CallUpdateInfo> callUpdateList = new List<Siemens.Welrator.PlcLanguages.BlockLogic.CallUpdateInfo> { new Siemens.Welrator.PlcLanguages.BlockLogic.CallUpdateInfo(blockType, (ushort)numInBinary, (ushort)newNum) };
                                                        // The same map of patched blocks is passed to every
                                                        // PatchCall in this walk.
                                                        result = PlcLibUtils.PatchCall(callPatcher, callUpdateList, postphonePossible, patchedBlocksFxFromNumHt, codeBlock);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the Element for the upper-cased version GUID, or null if the target has none.
        /// The document is read through GetLibraryPartInformations on each call.
        /// </summary>
        private XmlElement GetLibraryPartRoot(ICoreObject controllerTarget, string versionGuid)
        {
            versionGuid = versionGuid.ToUpperInvariant();

            var partInformation = GetLibraryPartInformations(controllerTarget);
            var partRoot = FindChildElement(partInformation.SelectSingleNode("//LibraryElements"), "Element", "VersionGuid", versionGuid);

            return partRoot;
        }

        /// <summary>
        /// Looks up one Part by name under an Element from GetLibraryPartRoot. A null root gives
        /// null.
        /// </summary>
        private static XmlElement GetLibraryPartNode(XmlElement partRoot, string name)
        {
            var partNode = FindChildElement(partRoot, "Part", "Name", name);
            return partNode;
        }

        /// <summary>
        /// Scans direct children only and returns the first element whose name and attribute value
        /// match exactly, case-sensitively. A null attributeValue matches a missing or empty
        /// attribute, because GetAttribute returns an empty string for a missing attribute.
        /// </summary>
        private static XmlElement FindChildElement(XmlNode parent, string elementName, string attributeName, string attributeValue)
        {
            if (parent == null)
                return null;

            foreach (XmlNode child in parent.ChildNodes)
            {
                var element = child as XmlElement;
                if (element != null && element.Name == elementName && element.GetAttribute(attributeName) == (attributeValue ?? string.Empty))
                    return element;
            }
            return null;
        }
    }
}
