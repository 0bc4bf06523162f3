/*
 * Acts as a library service for PLC controller targets. It resolves display versions of library
 * types from version GUIDs, finds the callee blocks a library-derived code block needs, reloads or
 * loads the system library, and resets a controller target to the latest versions while notifying
 * other loaded components. It also exports and imports a target's version settings as a hashed XML
 * document. Export writes three settings documents under one SysLibVersions root and hashes the
 * result. Import checks that hash, maps type GUIDs to version GUIDs, splits off conflicting pairs
 * and freezes every pair on the target. Most work goes through the content service obtained in
 * Attach, so members that use it depend on Attach having run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.System.Collections.Generic;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Access;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Commands;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ReleaseManagement.Domains.C.ObjectFrame;
using Siemens.Automation.Utilities.CLR;
using Siemens.Automation.Utilities.CLR.Extensions;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.ProgramInfoBL;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.NamedValueTypes;
using Siemens.Welrator.Lang.PlcLibrary;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Filter;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.TIAAEInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.XmlUtilities;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal sealed partial class PLCLibraryService : DlcBase, VELVOTROLibraryServicePrivate, VELVOTROLibraryServiceInternal, VELVOTROLibraryService, VELVOTROLibraryServiceInternalUpgrade, IBusinessLogicObjectFactory, IDeletingHook, ICoreHook, IDeleteHook
    {
        /// <summary>
        /// Set only in Attach through an "as" cast, so it stays null if the loaded service is of
        /// another type; LibVersionService and LibContentService both read through it.
        /// </summary>
        private LibraryContentService.LibraryContentService m_LibraryContentService;
        private const string s_LibraryPartInformationsVersion = "V1.0";
        private const char s_PartInformationDelimiter = '\t';
        internal LibraryVersionService LibVersionService => m_LibraryContentService.LibraryVersionService;
        internal ILibraryContentService LibContentService => m_LibraryContentService;
        public bool DisableInvalidVersionIdLookup { get; set; }
        /// <summary>
        /// Loads the content service by its service id; the "as" cast yields null instead of
        /// throwing when the loaded object is not a LibraryContentService.
        /// </summary>
        protected override void Attach()
        {
            var service = WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService");
            m_LibraryContentService = service as LibraryContentService.LibraryContentService;
        }
        private IIECPLSystemfolderService IECPLSystemfolderService => WorkingContext.GetCommonService<IIECPLSystemfolderService>();
        private IFolderService FolderService => WorkingContext.GetCommonService<IFolderService>();
        /// <summary>
        /// The block-compile-support service is cast directly to the call patcher factory, so the
        /// cast throws if that service does not implement it; the code block is turned into its
        /// IECPL object before being passed on.
        /// </summary>
        private static ICallPatcher CreateCallPatcher(ICoreObject codeBlock)
        {
            var callPatcherFactory = (ICallPatcherFactory)codeBlock.DlcLocater().GetCommonService<IBlockCompileSupport>();
            return callPatcherFactory.CreateCallPatcher((ICodeBlock)IecplUtilities.GetIECPLObject(codeBlock));
        }
        private static bool IsScopeNotOffline(ICoreObject scope)
        {
            return PlcLibUtils.IsScopeNotOffline(scope);
        }
        protected override void Detach()
        {
        }
        /// <summary>
        /// Returns the first object linked to the project proxy by DerivesTo (copies excluded)
        /// whose original part name matches case-insensitively, whose block type is equal and whose
        /// target is the same object as the scope's target; for example "Foo" and "FOO" match.
        /// Returns null when nothing matches.
        /// </summary>
        private static ICoreObject LibraryPartAlreadyInProgram(ICoreObject scope, ICoreObject projectProxy, IGeneralBlockSourceData libraryPartData)
        {
            using (ICoreObjectCollection libTargets = projectProxy.GetLinkedObjects(IECPLLibraryTargetData.DerivesTo, GetLinkedObjectsFlags.NoCopies))
            {
                // The early return still disposes the linked collection, because it sits inside
                // the using block.
                if (libTargets.Count == 0)
                {
                    return null;
                }
                var libraryPartDataBlockType = libraryPartData.BlockType;
                var libraryPartDataOriginalPartName = libraryPartData.OriginalPartName;
                foreach (ICoreObject lib in libTargets)
                {
                    // Linked objects without general block source data give null here and are
                    // skipped instead of failing the comparison.
                    var libGeneralBlockSourceData = lib.TryGetAttributeSet<IGeneralBlockSourceData>();
                    if (libGeneralBlockSourceData != null &&
                        libGeneralBlockSourceData.OriginalPartName.Equals(libraryPartDataOriginalPartName, StringComparison.OrdinalIgnoreCase) &&
                        libGeneralBlockSourceData.BlockType == libraryPartDataBlockType &&
                        lib.GetTarget() == scope.GetTarget())
                    {
                        return lib;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Searches in a fixed order: first the core persistence library context for instruction
        /// types and then library types, then each system library persistence in turn for the same
        /// two kinds, stopping at the first hit. A hit becomes a display string built from its
        /// major and minor version. Returns null when nothing is found.
        /// </summary>
        public string GetDisplayVersion(Guid versionguid)
        {
            // The "as" cast gives null when the loaded component is not a core persistence, and
            // that case is reported as a loading error.
            var persistence = WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence") as ICorePersistence;
            if (persistence == null)
            {
                throw new BlockLogicException("Error loading CorePersistence!");
            }
            var coreContext = persistence.LibraryContext;
            var qs = GetElementWithVersionGuidQueryString(IECPLInstructionData.FullName);
            var foundCO = SysLibResourceManager.GetTypeCoreObjectFromLib(persistence.CreateQuery(qs), versionguid, coreContext);
            if (foundCO == null)
            {
                qs = GetElementWithVersionGuidQueryString(IECPLLibraryTypeData.FullName);
                foundCO = SysLibResourceManager.GetTypeCoreObjectFromLib(persistence.CreateQuery(qs), versionguid, coreContext);
            }
            if (foundCO == null)
            {
                qs = GetElementWithVersionGuidQueryString(IECPLInstructionData.FullName);
                var resMan = (SysLibResourceManager)m_LibraryContentService.LibraryVersionService.LCSResourceManager.SysLibResourceManagerInternal;
                foreach (ISysLibResourceManagerData resManDat in resMan.LibPersistenceDatas)
                {
                    qs = GetElementWithVersionGuidQueryString(IECPLInstructionData.FullName);
                    foundCO = SysLibResourceManager.GetTypeCoreObjectFromLib(resManDat.LibPersistence.CreateQuery(qs), versionguid, resManDat.LibCoreContext);
                    if (foundCO == null)
                    {
                        qs = GetElementWithVersionGuidQueryString(IECPLLibraryTypeData.FullName);
                        foundCO = SysLibResourceManager.GetTypeCoreObjectFromLib(resManDat.LibPersistence.CreateQuery(qs), versionguid, resManDat.LibCoreContext);
                    }
                    if (foundCO != null)
                    {
                        break;
                    }
                }
                // Only an object found in the per-library search is checked for being built-in and
                // then yields null; a built-in object found in the first stage still returns its
                // version.
                if (foundCO != null && foundCO.IsBuiltIn())
                {
                    return null;
                }
            }
            if (foundCO != null)
            {
                var attr = foundCO.GetAttributeSet<ICoreLibTypeAttributes>();
                return LcsResourceManager.MajorMinorVersionToDisplayVersion(attr.MajorVersion, attr.MinorVersion);
            }
            return null;
        }
        /// <summary>
        /// Resolves the version GUID the controller target uses for the type, and returns null when
        /// the target has none instead of asking for a display version.
        /// </summary>
        public string GetDisplayVersion(Guid typeguid, ICoreObject controllertarget)
        {
            var versionguid = m_LibraryContentService.LibraryVersionService.GetLibVersion(typeguid, controllertarget);
            if (versionguid == null)
            {
                return null;
            }
            return m_LibraryContentService.LibraryVersionService.GetVisualizationElementDisplayVersionByTypeGuid(controllertarget, typeguid, versionguid);
        }
        /// <summary>
        /// Validates that the argument is a code block derived from a library element and has a
        /// target. It then reads the callee entries stored in its expando attributes and returns
        /// the FB or FC blocks of that target that match each callee's name and version id, each
        /// block listed once.
        /// </summary>
        public IList<ICoreObject> GetNeededFxInPnv(ICoreObject libraryObjectInPnV)
        {
            var ret = new List<ICoreObject>();
            if (libraryObjectInPnV == null)
            {
                throw new ArgumentNullException(nameof(libraryObjectInPnV));
            }
            if (!libraryObjectInPnV.IsTypeOf(CodeBlockData.FullName))
            {
                throw new ArgumentException($"Argument is not a '{CodeBlockData.FullName}'", nameof(libraryObjectInPnV));
            }
            if (libraryObjectInPnV.GetLinkedObject(CodeBlockData.IsDerivedFrom) == null)
            {
                throw new ArgumentException("Argument is not a 'System Library Element Instance'", nameof(libraryObjectInPnV));
            }
            var targetOfPnv = libraryObjectInPnV.GetTarget();
            if (targetOfPnv == null)
            {
                throw new BlockLogicException("Error getting the target!");
            }
            var genAttribSet = (IGenericAttributeSet)libraryObjectInPnV.GetAttributeSet(typeof(IExpandoInformationData));
            var numOfRefCallees = 0;
            // Callee entries are read only when CalleeRef_0 holds a string; otherwise the count
            // stays 0 and an empty list is returned. With NumberOfReferencedCallees = 2, the loop
            // reads CalleeRef_0/CalleeName_0 and CalleeRef_1/CalleeName_1.
            if (genAttribSet.GetAttribute("CalleeRef_0") is string)
            {
                // The unboxing cast throws when the count attribute is missing or not a boxed int,
                // even though CalleeRef_0 exists.
                numOfRefCallees = (int)genAttribSet.GetAttribute("NumberOfReferencedCallees");
            }
            for (var i = 0; i < numOfRefCallees; i++)
            {
                var calleeRef = genAttribSet.GetAttribute("CalleeRef_" + i) as string;
                var calleeName = genAttribSet.GetAttribute("CalleeName_" + i) as string;
                var qs = "USING Siemens.Automation.DomainModel USING Siemens.Automation.ObjectFrame USING Siemens.Simatic.Lang.Model.Blocks USING Siemens.Simatic.Lang.Model.Idents SELECT block.OBJECTS ";
                qs += $"FROM OBJECTS({targetOfPnv.GetObjectType().FullName}) ta, ta->SWObjectsBelongingToMe<{CodeBlockData.FullName}> block ";
                // The block must match the callee name exactly as stored and the version id from
                // calleeRef, which is placed inside the Guid literal's braces. Only blocks
                // belonging to this target are searched.
                qs = qs + "WHERE ( block.IGeneralBlockSourceData.BlockType = Enum(BlockType.FB) OR block.IGeneralBlockSourceData.BlockType = Enum(BlockType.FC) ) AND block.IGeneralBlockSourceData.OriginalPartName = '" + calleeName + "' AND block.ICoreTypeObjectAttributes.VersionId = Guid({" + calleeRef + "})";
                var q = targetOfPnv.Context.Persistence.CreateQuery(qs);
                using (ICoreObjectCollection libBlocks = targetOfPnv.Context.GetCoreObjectCollection(q, new[] { targetOfPnv }, default(CollectionFlag)))
                {
                    // No match adds nothing for that callee, while two or more matches count as
                    // ambiguous and abort the whole call.
                    if (libBlocks.Count > 1)
                    {
                        throw new BlockLogicException("Error getting the referenced callee '" + calleeName + "' with guid '" + calleeRef + "'. Is not unique in PLC program!");
                    }
                    foreach (ICoreObject libBlock in libBlocks)
                    {
                        // The Contains check keeps the list free of duplicates when several callee
                        // entries resolve to the same block.
                        if (!ret.Contains(libBlock))
                        {
                            ret.Add(libBlock);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// The argument must be a non-null instruction proxy that is not a TRef. The method returns
        /// true only when the instruction it derives from is customer-forbidden and no version of
        /// the internal library is installed; a null or empty version list both count as none
        /// installed.
        /// </summary>
        public bool IsCostumerForbiddenInstructionCall(ICoreObject instructionProxy)
        {
            if (instructionProxy == null || instructionProxy.IsTRef || !instructionProxy.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                throw new ArgumentException("Unexpected value", nameof(instructionProxy));
            }
            var projectInstruction = instructionProxy.GetLinkedObject(CoreObject.IsDerivedFrom);
            if (projectInstruction.IsCustomerForbiddenInstruction())
            {
                var installedTemplateLibs = m_LibraryContentService.LibraryVersionService.GetInstalledLibraryVersions(LibraryContentService.LibraryContentService.s_libGuidInternalLibrary);
                if (installedTemplateLibs == null || installedTemplateLibs.Length == 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reloads all library content, passing null, and also clears
        /// m_KeyReferenceListOperandSoftwareTypeHt, so every caller of this method empties that
        /// table along with the reload.
        /// </summary>
        public void ReloadLibraryContent()
        {
            m_LibraryContentService.ReloadLibraryContent((string)null);
            m_KeyReferenceListOperandSoftwareTypeHt.Clear();
        }
        /// <summary>
        /// Content is reloaded before the system library is loaded. Then every target of every
        /// loaded library persistence gets a profile-changed event, with notification turned on.
        /// </summary>
        public void LoadLib()
        {
            ReloadLibraryContent();
            var sysLibResMan = ((SysLibResourceManager)m_LibraryContentService.LibraryVersionService.LCSResourceManager.SysLibResourceManagerInternal);
            var libPersistences = sysLibResMan.LoadLib();
            foreach (var libPersistence in libPersistences)
            {
                var allTargets = libPersistence.ProjectContext.EnumerateAllTargets();
                foreach (var target in allTargets)
                {
                    m_LibraryContentService.FireProjectProfileChangedEvent(target, true);
                }
            }
        }
        public void UnLoadLib()
        {
            ((SysLibResourceManager)m_LibraryContentService.LibraryVersionService.LCSResourceManager.SysLibResourceManagerInternal).UnLoadLib();
        }
        /// <summary>
        /// Resets the target's stored versions and cleans it up before any component is told. Each
        /// component registered for the update notification is then loaded and called in turn. The
        /// first non-success result is returned at once, which skips the remaining components and
        /// the feedback message.
        /// </summary>
        public CommandResult UpdatePlcToLatestVersion(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            m_LibraryContentService.LibraryVersionService.ResetVersionsOnControllerTarget(controllerTarget);
            CleanupControllerTarget(controllerTarget);
            var dlcLoadFilter = new DlcLoadFilter
            {
                InterfaceIds = new List<string> { typeof(IUpdatePlcToLatestVersionNotification).FullName }
            };
            var metaInfos =
                WorkingContext.DlcManager.FindDlcMetaInfos(dlcLoadFilter);
            foreach (var metaInfo in metaInfos)
            {
                var dlc = WorkingContext.DlcManager.Load(metaInfo.ServiceId);
                if (dlc != null)
                {
                    // Defaults to success, so a loaded component that does not implement the
                    // notification interface does not end the loop.
                    var callresult = new CommandResult(CommandReturnCodes.Success);
                    var callbackDlc = dlc as IUpdatePlcToLatestVersionNotification;
                    if (callbackDlc != null)
                    {
                        callresult = callbackDlc.NotifyUpdatePlcToLatestVersion(controllerTarget);
                    }
                    // Unloading happens before the return code is checked, so a SingletonNever
                    // component is unloaded even when its result ends the update; if it cannot be
                    // unloaded, an exception is thrown.
                    if (metaInfo.Mode == DlcMode.SingletonNever)
                    {
                        if (!WorkingContext.DlcManager.Unload(dlc))
                        {
                            throw new BlockLogicException("SingletonNever DLC could not be unloaded");
                        }
                    }
                    if (callresult.ReturnCode != CommandReturnCodes.Success)
                    {
                        return callresult;
                    }
                }
            }
            // The information message is built from the current project display version and the
            // target's name, and it is logged only after every notified component has succeeded.
            var feedbackString = new MultiLanguageString("BL_ResetVersionsOnControllerTarget",
                "Siemens.Simatic.Lang.BlockLogic","Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic",
                    m_LibraryContentService.LibraryVersionService.LCSResourceManager.CurrentProjectDisplayVersion,controllerTarget.GetName());
            var feedbackservice = WorkingContext.GetCommonService<IFeedbackService>();
            var feedbackMessageCell = feedbackservice.DefaultContext.LogDirect(MessageClass.Information, 4711, LibParameterValues.DatFileNumber, feedbackString, null, false, null);
            // LogDirect can return null; only a returned cell is flushed, and the flush waits for
            // the display to complete.
            if (feedbackMessageCell != null)
            {
                feedbackMessageCell.FlushDelayed(feedbackservice.DefaultContext, DisplayStrategy.WaitForCompletion);
            }
            return new CommandResult(CommandReturnCodes.Success);
        }
        void VELVOTROLibraryServicePrivate.CleanupControllerTarget(ICoreObject controllerTarget)
        {
            CleanupControllerTarget(controllerTarget);
        }
        /// <summary>
        /// Fires the on-deleted event, updates exchanged-object handling with null and two false
        /// flags, then fires the deleted event. ProjectProfileChanged repeats this same order for
        /// each target when notification is requested.
        /// </summary>
        private void CleanupControllerTarget(ICoreObject controllerTarget)
        {
            var sharedmetainf = controllerTarget.GetCommonService<IMDDServiceFactoryInternal>();
            sharedmetainf.FireOnLibElementDeletedEvent(controllerTarget);
            sharedmetainf.UpdateExchangedObjectHandling(controllerTarget, null, false, false);
            sharedmetainf.FireLibElementDeletedEvent(controllerTarget);
        }
        /// <summary>
        /// Content is reloaded first on every call, even when profiled is false. As a result, a
        /// project of the wrong type has already triggered a reload before the type check throws.
        /// </summary>
        public void ProjectProfileChanged(ICoreObject project, bool profiled, bool doNotification, IProfileChangedHandler handler)
        {
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }
            ReloadLibraryContent();
            if (profiled)
            {
                if (!project.GetObjectType().IsTypeOf(ProjectData.FullName))
                {
                    throw new ArgumentException("Parameter project is not of type ProjectData!", nameof(project));
                }
                foreach (var target in project.Context.EnumerateAllTargets())
                {
                    // Only targets for which IsScopeNotOffline returns false and IECPL is not
                    // disabled are handled. The handler receives the target's PlcLibrary cast to
                    // the internal access type, so it must not be null when profiled is true.
                    if (!IsScopeNotOffline(target) && !VersionInfo.IsIECPLDisabledForTarget(target))
                    {
                        handler.OnProfileChanged((VelvoTroLibTargetAccessInternal)target.GetTargetInfo().PlcLibrary);
                        if (doNotification)
                        {
                            var sharedmetainf = target.GetCommonService<IMDDServiceFactoryInternal>();
                            sharedmetainf.FireOnLibElementDeletedEvent(target);
                            sharedmetainf.UpdateExchangedObjectHandling(target, null, false, false);
                            sharedmetainf.FireLibElementDeletedEvent(target);
                        }
                        m_LibraryContentService.FireProjectProfileChangedEvent(target, doNotification);
                    }
                }
            }
        }
        /// <summary>
        /// The XML is written to a memory stream first, because the hash covers the whole document.
        /// The output is UTF-8, indented by four spaces and marked standalone. Only the hashed
        /// stream is copied into the caller's stream, which is flushed but left open.
        /// </summary>
        public void ExportXml(Stream stream, ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            using (var memStream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(memStream, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;
                    writer.WriteStartDocument(true);
                    ExportXml(writer, controllerTarget);
                    // The writer is flushed before hashing so that all buffered XML is in the
                    // memory stream.
                    writer.Flush();
                    memStream.Flush();
                    memStream.HashXmlStream().CopyTo(stream);
                    stream.Flush();
                }
            }
        }
        /// <summary>
        /// Writes the SysLibVersions root with the PLC family and the executing assembly's version.
        /// Below it come the element task card settings, the library task card settings and the
        /// element version storage, in that order, each as a copied node.
        /// </summary>
        private void ExportXml(XmlTextWriter writer, ICoreObject controllerTarget)
        {
            writer.WriteStartElement("SysLibVersions");
            writer.WriteAttributeString("PlcFamily", LCSDefines.GetLibraryPLCFamily(controllerTarget));
            writer.WriteAttributeString("ExportVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            ProgramInformationDataBL pib;
            writer.WriteNode(m_LibraryContentService.LibraryVersionService.GetElementTaskCardSettings(controllerTarget, out pib).CreateNavigator(), true);
            writer.WriteNode(m_LibraryContentService.LibraryVersionService.GetLibraryTaskCardSettings(controllerTarget, out pib).CreateNavigator(), true);
            writer.WriteNode(m_LibraryContentService.LibraryVersionService.GetLibraryElementVersionStorage(controllerTarget, out pib).CreateNavigator(), true);
            writer.WriteEndElement();
        }
        /// <summary>
        /// For the syslib conversion
        /// </summary>
        public void ImportXmlForSysLibConvert(Stream stream, ICoreObject controllerTarget)
        {
            // Unlike the private ImportXml, this narrows the given object to its target before
            // importing, and it imports with cleanStorage true and cleanTarget false, the reverse
            // of the flags that ImportXml passes.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            controllerTarget = controllerTarget.GetTarget();
            ImportXmlInternal(stream, controllerTarget, true, false);
        }
        void VELVOTROLibraryServicePrivate.ImportXml(Stream stream, ICoreObject controllerTarget)
        {
            ImportXml(stream, controllerTarget);
        }
        /// <summary>
        /// Uses the controller target as given, with cleanStorage false and cleanTarget true.
        /// </summary>
        private void ImportXml(Stream stream, ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            ImportXmlInternal(stream, controllerTarget, false, true);
        }
        /// <summary>
        /// The stream must carry a valid hash from ExportXml; any change to the text makes
        /// verification fail and raises an exception before parsing starts. Only the verified
        /// stream is read, with a secure reader, and both clean flags are passed on unchanged.
        /// </summary>
        private void ImportXmlInternal(Stream stream, ICoreObject controllerTarget, bool cleanStorage, bool cleanTarget)
        {
            if (!XmlHashing.VerifyXmlStreamHash(stream, out var validXmlStream))
            {
                throw new BlockLogicException("Corrupted XML! In case it is caused by editing: Don't touch this XML otherwise IxsaLor will have malfunctions!");
            }
            using (var reader = SecureXmlTextReader.Create(validXmlStream))
            {
                // Significant handling drops the indentation whitespace written by the export, so
                // a single Read in ImportProgramInformationDataXml reaches the next element
                // instead of a whitespace node.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                ImportXml(reader, controllerTarget, cleanStorage, cleanTarget);
            }
        }
        /// <summary>
        /// Advances the reader by one node and requires that node to be the named element, so the
        /// caller must position the reader just before it. The element's full outer XML is then
        /// copied into a new secure document.
        /// </summary>
        private static XmlDocument ImportProgramInformationDataXml(XmlReader reader, string name)
        {
            reader.Read();
            if (reader.Name != name)
            {
                throw new BlockLogicException($"Faulty XML: Tag is not {name}!");
            }
            var settingsReader = reader.ReadSubtree();
            // This Read places the subtree reader on the element itself, so ReadOuterXml returns
            // the element with its own tag and not only its children.
            settingsReader.Read();
            var settings = settingsReader.ReadOuterXml();
            var doc = new SecureXmlDocument();
            doc.LoadXml(settings);
            return doc;
        }
        void VELVOTROLibraryServicePrivate.RetrieveActiveElementVersions(ICoreObject controllerTarget, XmlDocument elementSettingsDocument, XmlDocument librarySettingsDocument,
            IDictionary<Guid, Guid> activeElementVersions, IDictionary<Guid, Guid> activeElementVersionsWithConflicts)
        {
            RetrieveActiveElementVersions(controllerTarget, elementSettingsDocument, librarySettingsDocument, activeElementVersions, activeElementVersionsWithConflicts);
        }
        /// <summary>
        /// For each library node, finds the element nodes in the element settings that carry the
        /// same LibGuid. Element types unknown to the current library for the PLC family are
        /// skipped. The library's display version, plus an optional SwitchMinor flag, selects one
        /// version node under each element. Its version GUID is kept only if that type really
        /// offers it. A second pass then moves conflicting pairs into their own dictionary.
        /// </summary>
        private void RetrieveActiveElementVersions(ICoreObject controllerTarget, XmlDocument elementSettingsDocument, XmlDocument librarySettingsDocument,
            IDictionary<Guid, Guid> activeElementVersions, IDictionary<Guid, Guid> activeElementVersionsWithConflicts)
        {
            var plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            var libNodes = librarySettingsDocument.SelectNodes("//LibraryVersions/Library");

            // compile version ids (for eleements) from the xml file:
            if (libNodes != null)
            {
                foreach (XmlElement libNode in libNodes)
                {
                    var libGuidStr = libNode.GetAttribute("LibGuid");
                    // The LibGuid text is inserted between single quotes in the XPath, so it is
                    // matched literally against each element's LibGuid attribute.
                    var libElNodes = elementSettingsDocument.SelectNodes("//ElementVersions/LibElement[@LibGuid='" + libGuidStr + "']");
                    if (libElNodes != null)
                    {
                        foreach (XmlElement libElNode in libElNodes)
                        {
                            var instTypeGuid = new Guid(libElNode.GetAttribute("TypeGuid"));

                            // type must be known by updated syslib
                            if (m_LibraryContentService.LibraryVersionService.TryGetTypeInfo(plcFamily, instTypeGuid, out var instTypeInfo))
                            {
                                var displayVersion = libNode.GetAttribute("DisplayVersion");
                                // A display version "2.1" gives major "2" and minor "1". A value
                                // without a dot leaves no second part, and version[1] then throws.
                                var version = displayVersion.Split('.');

                                // switch minor mode can also be stored
                                var switchMinor = false;
                                var switchMinorAttribVal = libNode.GetAttribute("SwitchMinor");
                                if (String.IsNullOrEmpty(switchMinorAttribVal) == false)
                                {
                                    // Boolean.Parse accepts "true" or "false" in any letter case
                                    // and throws FormatException on any other non-empty value.
                                    switchMinor = Boolean.Parse(switchMinorAttribVal);
                                }
                                var selectNodeElementVersionStr = LibraryVersionService.GetLibElementVersionString(version[0], version[1], switchMinor);
                                var typeInfoNode = (XmlElement)libElNode.SelectSingleNode(selectNodeElementVersionStr);
                                if (typeInfoNode != null)
                                {
                                    // The Guid constructor throws FormatException when the
                                    // VersionGuid attribute is missing or malformed.
                                    var versionGuid = new Guid(typeInfoNode.GetAttribute("VersionGuid"));

                                    // Version needs to exist (to prevent renamed elements from being synchronized to
                                    // a different element name resulting in mismatching library elements)
                                    if (instTypeInfo.VersionGuidDisplayVersionHt.ContainsKey(versionGuid))
                                    {
                                        activeElementVersions.Add(instTypeGuid, versionGuid);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // check existing versions for conflicts
            for (var iVersion = activeElementVersions.Count; iVersion > 0; iVersion--)
            {
                // Walking backwards by index lets the current entry be removed without shifting
                // the entries still to be visited; with three entries, indices 2, 1 and 0 are
                // checked. Each conflict check sees the dictionary as it stands, so pairs already
                // moved out no longer take part in later checks.
                var activeElementVersion = activeElementVersions.ElementAt(iVersion - 1);
                var instTypeGuid = activeElementVersion.Key;
                var versionGuid = activeElementVersion.Value;
                if (m_LibraryContentService.LibraryVersionService.CheckForConflicts(plcFamily, instTypeGuid, versionGuid, activeElementVersions))
                {
                    activeElementVersions.Remove(instTypeGuid);
                    activeElementVersionsWithConflicts.Add(instTypeGuid, versionGuid);
                }
            }
        }
        /// <summary>
        /// Reads all type -&gt; version mappings from the xml and stores them in the target
        /// </summary>
        /// <param name="controllerTarget">the controller target</param>
        /// <param name="elementTaskCardSettingsCurrent">the xml containing the type -&gt; version mappings</param>
        private void RetrieveAndStoreActiveElementVersions(ICoreObject controllerTarget, XmlDocument elementTaskCardSettingsCurrent, XmlDocument libraryTaskCardSettingsCurrent, bool cleanStorage)
        {
            IDictionary<Guid, Guid> activeElementVersions = new PEDictionary<Guid, Guid>(); // type guid -> version guid
            IDictionary<Guid, Guid> activeElementVersionsWithConflicts = new PEDictionary<Guid, Guid>(); // type guid -> version guid
            RetrieveActiveElementVersions(controllerTarget, elementTaskCardSettingsCurrent, libraryTaskCardSettingsCurrent, activeElementVersions, activeElementVersionsWithConflicts);
            // The stored versions are reset only after the mappings have been computed and before
            // any is frozen, so with cleanStorage true only the imported mappings remain.
            if (cleanStorage)
            {
                m_LibraryContentService.LibraryVersionService.ResetVersionsOnControllerTarget(controllerTarget);
            }
            // Conflicting pairs are frozen first and conflict-free pairs after them, so that every
            // pair read from the XML ends up frozen on the target.
            foreach (var activeElementVersionWithConflicts in activeElementVersionsWithConflicts.Keys)
            {
                m_LibraryContentService.FreezeLibAndElementVersion(controllerTarget, activeElementVersionWithConflicts, activeElementVersionsWithConflicts[activeElementVersionWithConflicts], true);
            }
            foreach (var activeElementVersion in activeElementVersions.Keys)
            {
                m_LibraryContentService.FreezeLibAndElementVersion(controllerTarget, activeElementVersion, activeElementVersions[activeElementVersion], true);
            }
        }
    }
}
