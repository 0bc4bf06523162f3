/*
 * Connects the block factory to its working context and carries out the block-specific work when
 * blocks are copied. Attach resolves object types and attributes from the core persistence
 * metadata and caches them in fields; the copy path later uses these fields, for example to tell
 * user and system data types and templates apart, and Detach clears them again. ICopyHook.OnCopy
 * is the entry point for a copy. It hands blocks whose whole controller target is being copied to
 * OnCopyWholeTarget. All other blocks go through OnCopyImpl inside a write-enabled scope, then
 * through an optional one-shot action registered with RegisterCopyAction, then through namespace
 * adaptation, and finally the code reports any name or interface change. RegisterCopyAction and
 * OnCopy share m_CopySourceObject and m_CopyAction, so only one registration can exist at a time,
 * and Attach must have run before any copy because the copy path dereferences m_WorkingContext.
 */
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensions;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Models;
using Siemens.Automation.ObjectFrame.Meta;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Automation.ObjectFrame.HierarchyService;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Automation.ObjectFrame.NameService;
using System.Linq;
using System.Threading.Tasks;
using Siemens.Automation.ObjectFrame.TypeService;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.BlockHandling.TIA.Internal;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Namespaces;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.Opns.Sdk;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Exceptions;
using Siemens.Welrator.Lang.Common.ExceptionService;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenProperties;
using Siemens.Welrator.Lang.Load;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DOL;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.PLInternal.ReleaseManagement;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Automation.CommonServices.Library.Utilities.ReleaseManagement;
using Siemens.Welrator.PlcLanguages.SystemRuntimeExtensions;
using Siemens.Welrator.Lang.Model.AS;
using Siemens.Welrator.Lang.PLInternal.TypeConversion;
using Siemens.Welrator.PlcLanguages.DomainServices.SymbolService;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Automation.ObjectFrame.Services;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DOL.Services.LibTypeSync;
using Siemens.Welrator.Lang.Blocks.DOL.Services;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.FingerprintCalculator;
using Siemens.Welrator.Lang.Make;
using Siemens.Automation.ObjectFrame.Config;
using Siemens.Welrator.Lang.PLInternal.Optimization;
using Siemens.Welrator.Lang.PLInternal.BlockLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic.Internal;
using Siemens.Welrator.Lang.Search;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal partial class BlockFactory: 
        IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
    {
    #region Public methods

        /// <summary>
        /// Attaches the DLC object to it's working context.
        /// </summary>
        /// <param name="workingContext">The new working context.</param>
        /// <returns><c>true</c> when successfull.</returns>
        Boolean IDlc.Attach(IWorkingContext workingContext)
        {
            // The null check comes before any field is written, so a null argument leaves the
            // previous attachment state untouched.
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The context is stored before any lookup, so a later false return still leaves it
            // set, with only the type infos resolved up to that point filled in.
            m_WorkingContext = workingContext;

            // Every object type and attribute below is resolved through the metadata of this
            // persistence, so Attach fails as a whole when the persistence cannot be loaded.
            ICorePersistence l_CorePersistence = workingContext.TryLoadDlc<ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence");
            if (l_CorePersistence == null)
            {
                return false;
            }

            IMetaInfo l_MetaInfo = l_CorePersistence.Meta;
            // The lookups form a chain in which the first missing type aborts with false, so the
            // order of the lookups decides which cached fields remain null after a failed attach.
            m_OnlineCodeBlockTypeInfo = l_MetaInfo.GetObjectType(OnlineCodeBlockData.TypeId);
            if (m_OnlineCodeBlockTypeInfo == null)
            {
                return false;
            }

            m_OnlineDataBlockTypeInfo = l_MetaInfo.GetObjectType(OnlineDataBlockData.TypeId);
            if (m_OnlineDataBlockTypeInfo == null)
            {
                return false;
            }

            m_CodeBlockTypeInfo = l_MetaInfo.GetObjectType(CodeBlockData.TypeId);
            if (m_CodeBlockTypeInfo == null)
            {
                return false;
            }

            m_OnlineTechnologicalDataBlockData = l_MetaInfo.GetObjectType(OnlineTechnologicalDataBlockData.TypeId);
            if (m_OnlineTechnologicalDataBlockData == null)
            {
                return false;
            }

            m_TechnologicalDataBlockData = l_MetaInfo.GetObjectType(TechnologicalDataBlockData.TypeId);
            if (m_TechnologicalDataBlockData == null)
            {
                return false;
            }

            // no workingcontext available > so to get the type infos we use the l_MetaInfo object:
            m_FunctionBlockTemplateDataTypeInfo = l_MetaInfo.GetObjectType(FunctionBlockTemplateData.TypeId);
            if (m_FunctionBlockTemplateDataTypeInfo == null)
            {
                return false;
            }

            // The attribute set is looked up by the full type name of the interface; the Number
            // and BlockType attribute infos are then taken from it by attribute name.
            IAttributeSetInfo l_GeneralBlockDataAttributeSetInfo = l_MetaInfo.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
            if (l_GeneralBlockDataAttributeSetInfo == null)
            {
                return false;
            }

            m_NumberAttributeInfo = l_GeneralBlockDataAttributeSetInfo.Attributes["Number"];
            if (m_NumberAttributeInfo == null)
            {
                return false;
            }

            m_TypeAttributeInfo = l_GeneralBlockDataAttributeSetInfo.Attributes["BlockType"];
            if (m_TypeAttributeInfo == null)
            {
                return false;
            }

            // The same variable is reused for a second attribute set, this time taken from the
            // code block type's own attribute sets, to get the core Name attribute.
            l_GeneralBlockDataAttributeSetInfo = m_CodeBlockTypeInfo.AttributeSets[typeof(ICoreAttributes).FullName];
            if (l_GeneralBlockDataAttributeSetInfo == null)
            {
                return false;
            }

            m_CoreNameAttributeInfo = l_GeneralBlockDataAttributeSetInfo.Attributes["Name"];
            if (m_CoreNameAttributeInfo == null)
            {
                return false;
            }

            m_DataBlockTypeInfo = l_MetaInfo.GetObjectType(DataBlockData.TypeId);
            if (m_DataBlockTypeInfo == null)
            {
                return false;
            }

            m_ControllerTargetTypeInfo = l_MetaInfo.GetObjectType(ControllerTargetData.TypeId);
            if (m_ControllerTargetTypeInfo == null)
            {
                return false;
            }
            m_OnlineControllerTargetTypeInfo = l_MetaInfo.GetObjectType(OnlineTargetData.TypeId);
            if (m_OnlineControllerTargetTypeInfo == null)
            {
                return false;
            }
            m_SwObjectTypeInfo = l_MetaInfo.GetObjectType(SWObjectData.TypeId);
            if (m_SwObjectTypeInfo == null)
            {
                return false;
            }
            m_UserDataTypeInfo = l_MetaInfo.GetObjectType(UserTypeData.TypeId);
            if (m_UserDataTypeInfo == null)
            {
                return false;
            }
            m_OnlineUserDataTypeInfo = l_MetaInfo.GetObjectType(OnlineUserTypeData.TypeId);
            if (m_OnlineUserDataTypeInfo == null)
            {
                return false;
            }
            m_SystemDataTypeInfo = l_MetaInfo.GetObjectType(SystemDatatypeData.TypeId);
            if (m_SystemDataTypeInfo == null)
            {
                return false;
            }
            m_ClassBlockTypeInfo = l_MetaInfo.GetObjectType(ClassData.TypeId);
            if (m_ClassBlockTypeInfo == null)
            {
                return false;
            }
            m_MethodBlockTypeInfo = l_MetaInfo.GetObjectType(MethodData.TypeId);
            if (m_MethodBlockTypeInfo == null)
            {
                return false;
            }

            // The name service has to be loaded before the uniqueness service is built, because
            // that service is constructed from it together with the stored context.
            m_NameService = workingContext.TryLoadDlc<INameService>("Siemens.Automation.ObjectFrame.NameService");
            if (m_NameService == null)
            {
                return false;
            }

            m_UniquenessService = new BlockUniquenessService(m_WorkingContext, m_NameService);

            // Both follow-up steps need a project context. The culture subscription also needs an
            // environment root, and the background pre-compilation runs only when the persistence
            // is writable.
            if (l_CorePersistence.ProjectContext != null)
            {
                if (l_CorePersistence.ProjectContext.EnvironmentRootObject != null)
                {
                    SignInEditingCultureChangedEvent(l_CorePersistence.ProjectContext);
                }
                if (l_CorePersistence.IsReadOnly == false)
                {
                    PreJITlargeClasses(workingContext);
                }
            }

            // The release count is captured once per attach, so later reads see the value from
            // attach time.
            CurrentReleaseCount = GetCurrentReleaseCount();
            // The application id is cast to String before the comparison. When this flag is set,
            // OnCopy returns right after its argument checks.
            m_RunningMergeSysLib = (String)workingContext.ApplicationId == "MergeSysLib";
            return true;
        }

        /// <summary>
        /// Compiles the managed biblioes, that are heavily used.
        /// So startup time will be faster, for all who use biblios
        /// afrer Crl called - because the JIT startup time will be faster
        /// (in managed code)
        /// The consequence: 
        ///  When a large type was compiled we the cost to compile it 
        ///  are payed only once, it is not delegated to anywhere else.
        ///  
        /// This thread is started late, so it does not slow down the startup
        /// </summary>
        /// <param name="workingContext"></param>
        static private void PreJITlargeClasses(IWorkingContext workingContext)
        {
            // Nothing is warmed up while the library-generation application context is running.
            if (ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                return;
            }

            // The test flag is read on the calling thread before Task.Run, so the background
            // lambda captures a plain bool and not the working context.
            bool isUnderTest = workingContext.IsUnderTest();
            Task.Run(() =>
            {
                try
                {
                    // The 300 ms delay applies only when isUnderTest is false; under test the
                    // warm-up starts at once.
                    if (isUnderTest == false)
                    {
                        // We are running WT, so do it a bit later. WT takes long time at start, so the preJITing is still done
                        // but the average time a WT takes falls.
                        System.Threading.Thread.Sleep(300);
                    }

                    // The client root and the ParserUtilities instance are created only for their
                    // side effects and are then discarded, so their types get loaded and compiled
                    // ahead of real use.
                    Automation.OMSPlus.Managed.Root l_Root = new Automation.OMSPlus.Managed.Root();
                    l_Root.StartClient();

                    // The class ParserUtilities is used every where, but it is the largest class from SPL.
                    // Because of this, it is nice to prepare it before it is used really.
                    ParserUtilities l_ParserUtilities = new ParserUtilities();
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch (Exception)
                {
                    // This is a best effort, anything going wrong here will be not influence WT.
                }
            });
        }

        /// <summary>
        /// Clones the data link component.
        /// </summary>
        /// <param name="workingContext">The new working context.</param>
        /// <returns>The cloned object.</returns>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            // Returns null for every working context, so a caller never receives a clone.
            return null;
        }

        /// <summary>
        /// Is called, when the context were the DLC is attached to is getting discarded.
        /// </summary>
        void IDlc.PreDetach()
        {
            // Event unsubscription happens here, before Detach clears the fields that these
            // handlers may still reach.
            SignOutEditingCultureChangedEvent();
            UnregisterBlockCollectionHandler();
        }

        /// <summary>
        /// Detachs the DLC Object from it's working context.
        /// </summary>
        void IDlc.Detach()
        {
            // Once these references are cleared, Attach must run again before any copy hook,
            // because OnCopyWholeTarget and CopyMddPersistentCacheIfNeeded dereference
            // m_WorkingContext.
            m_BlockDeclarationRelevantChangeBroker = null;
            m_UniquenessService = null;
            m_NameService = null;

            m_CodeBlockTypeInfo = null;
            m_CoreNameAttributeInfo = null;
            m_DataBlockTypeInfo = null;
            m_DataBlockTypeInfo = null;
            m_FunctionBlockTemplateDataTypeInfo = null;
            m_TechnologicalDataBlockData = null;
            m_NumberAttributeInfo = null;
            m_OnlineCodeBlockTypeInfo = null;
            m_OnlineControllerTargetTypeInfo = null;
            m_OnlineDataBlockTypeInfo = null;
            m_OnlineTechnologicalDataBlockData = null;
            m_SwObjectTypeInfo = null;
            m_TypeAttributeInfo = null;
            m_UserDataTypeInfo = null;
            m_WorkingContext = null;
        }

        /// <summary>
        /// Gets a value indicating whether the dlc object can unload at the moment.
        /// </summary>
        /// <value><see cref="ICommandConstants.YesNoCancelEnabled"/>.</value>
        PreDetachResults IDlc.CanUnload
        {
            // Returns the same constant in every state, independent of any pending work.
            get { return PreDetachResults.YesNoCancelEnabled; }
        }

        /// <summary>
        /// Gets the class name of the Dlc class. 
        /// </summary>
        /// <remarks>
        /// The class name of the Dlc class should be used as identifier for creating a <see cref="IRegistryKey"/> 
        /// which will store the presistent data of this object (e. g. the application data).
        /// </remarks>
        String IDlc.ClassName
        {
            // Uses the runtime type, so a derived class reports its own name instead of
            // BlockFactory.
            get { return GetType().Name; }
        }

    #endregion

    #region Internal methods

        /// <summary>
        /// Gets the SwTarget to that a BlockMaster belongs.
        /// </summary>
        /// <param name="childBelowTarget">The child – can be root - of the block search. This normaly is the BlockMaster instance.</param>
        /// <returns>The SwTarget or null when none is available.</returns>
        /// <remarks>
        /// Internal for compiler purposes only.
        /// </remarks>
        public static VELVOTROInfo GetSwTarget(ICoreObject childBelowTarget)
        {
            // A null child returns null at once, without calling into the target lookup.
            if (childBelowTarget == null)
            {
                return null;
            }

            // Delegates the search for the target to the utilities; the result can be null when no
            // target is found.
            return IecplUtilities.GetTargetInfo(childBelowTarget);
        }

        /// <summary>Fixes the attributes and generats empty parameters for the plusblock.</summary>
        /// <param name="action">The action.</param>
        /// <param name="sourceObject">The source object that is refered in the copyaction.</param>
        /// <param name="targetObject">The target object that is refered in the copyaction.</param>
        /// <param name="copyContext">The copycontext.</param>
        void ICopyHook.OnCopy(Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            // All three object arguments are checked, but action is not checked and is passed on
            // as it is.
            if (sourceObject == null)
            {
                throw new ArgumentNullException("sourceObject");
            }
            if (targetObject == null)
            {
                throw new ArgumentNullException("targetObject");
            }
            if (copyContext == null)
            {
                throw new ArgumentNullException("copyContext");
            }

            // sysLib has it own routine for the block update
            if (m_RunningMergeSysLib)
            {
                // This early return skips all copy handling, including the disposal below and the
                // copy action registered for this source.
                return;
            }

            // When the copied target already carries block business logic, that object is disposed
            // before any further copy work is done on the target.
            if (targetObject.HasBusinessLogic("PlcLanguages.BlockLogic.BlockService"))
            {
                ((IDisposable)targetObject.GetIECPLObject()).Dispose();  // the copied target must not have any business logic, otherwise interferences with concurrent editing may happen.
            }
            // When copyContext also holds a copy of the source's target, the block is moving along
            // with its whole target. That case is handled in one place and returns, which skips
            // the broker notification, the registered copy action and the namespace handler.
            ICoreObject sourceTarget = sourceObject.GetTarget();
            if (sourceTarget != null && copyContext.GetCopy(sourceTarget) != null)
            {
                OnCopyWholeTarget(action, sourceObject, sourceTarget, targetObject, copyContext);
                return;
            }

            // The broker is told about the copy only for targets outside a library environment
            // that are neither deleted nor being deleted.
            if (!targetObject.IsInsideLibaryEnvironment() && !targetObject.IsDeleted && !targetObject.IsDeleting)
            {
                BlockDeclarationRelevantChangeBroker.OnBlockCopied(targetObject);
            }

            bool nameOrInterfaceChanged = false;

            // The writable scope covers OnCopyImpl, the registered action and the namespace
            // handler. The change notifications below run after the scope has been disposed.
            using (IecplObjectBase.AllowWriteToObject())  //Establishes a context where is is possible to write on the given object.
            {
                OnCopyImpl(action, sourceObject, sourceTarget, targetObject, copyContext);

                // The registered action runs only for the source it was registered for. Both
                // fields are cleared before the call, so the registration is used up even if the
                // action throws, and the action itself may register again.
                if (sourceObject == m_CopySourceObject)
                {
                    Func<ICoreObject, ICoreObject, bool> runOnCopyTarget = m_CopyAction;
                    m_CopySourceObject = null;
                    m_CopyAction = null;

                    nameOrInterfaceChanged = runOnCopyTarget(sourceObject, targetObject);
                }

                // The results are combined with |=, so a change reported by either the copy action
                // or the namespace handler triggers the notifications. This also runs when
                // OnCopyImpl returned early.
                nameOrInterfaceChanged |= AdaptBlockAndTypeNamespaceHandler.HandleOnCopy(sourceObject, targetObject);
            }


            // Name and interface change notifications are sent only for targets outside a library
            // environment.
            if (nameOrInterfaceChanged && !targetObject.IsInsideLibaryEnvironment())
            {
                BlockDeclarationRelevantChangeBroker.OnBlockNameChanged(targetObject);
                InterfaceModelHelper.GetBlockInterfaceInternal(targetObject).NotifyNameChanged(false);
            }
        }

        private void OnCopyWholeTarget(Action action, ICoreObject sourceObject, ICoreObject sourceTarget, ICoreObject targetObject, ICopyContext copyContext)
        {
            // True unless the library-generation context is running; it gates the library checks,
            // the cache copy and the fingerprint update, while the interface copy and the DLC
            // hooks always run.
            bool isNotUsedByOccpluginMgmt = !ApplicationContext<PlcLibraryGeneration>.IsRunning;
            if (isNotUsedByOccpluginMgmt)
            {
                // A whole-target copy from one library controller target into another is rejected
                // with a paste message before anything is copied.
                if (sourceTarget.IsTypeOf(LibraryControllerTargetData.FullName) && targetObject.GetTarget().IsTypeOf(LibraryControllerTargetData.FullName))
                {
                    var l_MessageText = new MultiLanguageString("Common.Paste", typeof(ICommandDefinition));
                    throw new CopyMoveException(FeedbackService.CreateMessageCell("FeedbackBlocklogic", "BL_PREVENT_SYSLIB_ELEMENT_COPY", l_MessageText, null));
                }

                // Checks whether the source target and the copied block live in different
                // persistences before updating the cache.
                CopyMddPersistentCacheIfNeeded(sourceTarget, targetObject);

                InterfaceModelHelper.OnCopyTypeLibElement(sourceTarget, sourceObject, targetObject);
            }

            // Runs the interface copy for every whole-target copy, also while the
            // library-generation context is running.
            InterfaceModelHelper.OnCopy(action, sourceObject, targetObject, copyContext);

            // Finds every DLC that declares the whole-block copy hook interface. A loaded DLC that
            // does not implement the interface is skipped silently because of the as-cast and the
            // null-conditional call.
            DlcLoadFilter l_DlcFilter = new DlcLoadFilter { InterfaceIds = new[] { typeof(IIecplWholePlcBlockCopyHook).FullName } };

            var allMatchingDlcs = m_WorkingContext.DlcManager.FindDlcMetaInfos(l_DlcFilter);

            foreach (var plDlc in allMatchingDlcs)
            {
                IDlc oneDlcObject = m_WorkingContext.DlcManager.Load(plDlc.ServiceId) as IDlc;
                (oneDlcObject as IIecplWholePlcBlockCopyHook)?.OnCopy(sourceObject, targetObject, copyContext);
                // SingletonNever DLCs are unloaded right after their hook runs. If one cannot be
                // unloaded, an exception is thrown and the remaining DLCs are not called.
                if (plDlc.Mode == DlcMode.SingletonNever)
                {
                    if (!m_WorkingContext.DlcManager.Unload(oneDlcObject))
                    {
                        throw new BlockLogicException("SingletonNever DLC could not be unloaded");
                    }
                }
            }

            if (isNotUsedByOccpluginMgmt)
            {
                var l_CopyInsidePlcTypeLibrary = false;
                // Only copies into a master copy save the OB constant and check the type's visible
                // parts. Example: a type with exactly one visible part sets
                // l_CopyInsidePlcTypeLibrary to true, and a type with two sets it to false.
                if (copyContext.TargetParent.IsTypeOf(LibraryMasterCopyData.FullName))
                {
                    SaveOBConstantAsExpando(sourceObject, targetObject);
                    var typeVisiblePart = targetObject.GetLinkedObject(LibraryTypeData.VisiblePartInverse);
                    l_CopyInsidePlcTypeLibrary = typeVisiblePart != null && typeVisiblePart.GetLinkCount(LibraryTypeData.VisibleParts) == 1;
                }

                // If not copy -> dasPlusHandling (without typemgmt) -> update fingerprint
                // If copy -> with ctrl-C -> with typemgmt && if inside type library && size of visible parts == 1 -> feet of typemgmt 
                //                                                       -> fingerprint has been updated
                if (l_CopyInsidePlcTypeLibrary || copyContext.TargetParent.IsTypeOf(typeof(IECPLByCopyTypeObject)))
                {
                    IUpdateFingerprints l_FingerprintService = targetObject.GetService<IUpdateFingerprints>();
                    if (l_FingerprintService != null)
                    {
                        if (copyContext.TargetParent.IsTypeOf(typeof(IECPLByCopyTypeObject)))
                        {
                            l_FingerprintService.Update(LibraryTypeFingerprintInvalidator.s_LibraryTypeFingerprintId);
                        }
                        else
                        {
                            l_FingerprintService.Update();
                        }
                    }
                }
            }
        }

        private void OnCopyImpl(Action action, ICoreObject sourceObject, ICoreObject sourceTarget, ICoreObject targetObject, ICopyContext copyContext)
        {
            // Although the variable is named sourceSwTargetInfo, it is resolved from targetObject,
            // and targetTarget is that info's controller target.
            var sourceSwTargetInfo = GetSwTarget(targetObject);

            var targetTarget = sourceSwTargetInfo?.ControllerTarget;
            if (targetTarget != null)
            {
                // Missing products on the destination controller abort the copy with a copy/move
                // exception before any attribute of the target is changed.
                var missingProductErrorResult = ReleaseManagementUtils.GetMissingProductsAsString(targetTarget);
                if (missingProductErrorResult != null)
                {
                    var messageCellParameters = new MessageCellParameters(null, missingProductErrorResult);
                    throw new CopyMoveException(FeedbackService.CreateMessageCell("Automation-CommonServices-ReleaseManagement",
                                                                                  "MissingProductsError",
                                                                                  null,
                                                                                  messageCellParameters));
                }
            }
            else if (sourceTarget == null || sourceSwTargetInfo == null) // this check needs be placed after the ReleaseManagement check so that missing products on the DefTarget are detected as well.
            {
                // The copy is left untouched when there is no destination controller and either
                // the source target or the target info is missing. When both are present,
                // processing continues even with a null targetTarget.
                return;
            }

            // System blocks are handled completely by OnCopySystemblocks when it returns true.
            if (OnCopySystemblocks(sourceObject, targetObject))
            {
                return;
            }

            // The library type instance check runs only when the source has a target. A false
            // result stops all further adaptation.
            if (sourceTarget != null && !OnCopyLibraryTypeInstance(sourceObject, targetObject, sourceSwTargetInfo, FeedbackService))
            {
                return;
            }

            // A single timestamp is used both for CreationId, stored as ticks, and later for the
            // STN timestamp, so both carry the same instant.
            var now = DateTimeExtensions.EnhancedUtcNow;
            var generalBlockData = targetObject.GetAttributeSet<IGeneralBlockSourceData>();
            generalBlockData.CreationId = now.Ticks;
            // The general fingerprint is invalidated right after CreationId is rewritten on the
            // target.
            targetObject.InvalidateFingerprint(FingerprintId.General);

            // From here on, UpdateMakeInfoOnCopy in the finally block runs on every exit, whether
            // through an early return or an exception. The returns above this point skip it.
            try
            {
                OnCopyAddTargetFamilyAttribute(sourceObject, targetObject, sourceSwTargetInfo);

                InterfaceModelHelper.HandleBlockInterfaceVersion(sourceObject, targetObject, null);

                var sourceType = sourceObject.GetObjectType();


                // User data types get the user-type copy and the interface copy here. Because the
                // next condition also matches user data types, they then continue into the
                // library-type branch.
                if (sourceType.IsTypeOf(m_UserDataTypeInfo))
                {
                    OnCopyUserTypeData(action, sourceObject, targetObject, sourceSwTargetInfo, copyContext);

                    InterfaceModelHelper.OnCopy(action, sourceObject, targetObject, copyContext);

                    // AdaptMemorySignatureModeAttributeBasedOnTarget adapts also the target type. Even if the source IsClassic...("OMS_5...") and the target blocktype not supports the attrreibute.
                    // Because of this, we need to resolved this issue in adapting target typen. Which should be done by this call directly or in one of the calls above
                    if (sourceTarget != null)
                    {
                        // The memory signature mode is adapted from the classic flag of the
                        // destination target info and the classic flag of the source's own target.
                        MemoryLayoutSignatureServiceUtil.Instance.AdaptMemorySignatureModeAttributeBasedOnTarget(targetObject,
                            sourceSwTargetInfo.IsClassicPLC, GetSwTarget(sourceTarget).IsClassicPLC);
                    }
                }

                // System and user data types end in this branch. Deleted targets and targets
                // inside a library stop after the library-type handling; all others get the
                // target-dependent adaptation based on the CPU family comparison and are marked
                // for renumbering.
                if (sourceType.IsTypeOf(m_SystemDataTypeInfo) || sourceType.IsTypeOf(m_UserDataTypeInfo))
                {
                    OnCopyLibraryType(sourceObject, targetObject);

                    if (targetObject.IsDeleted || targetObject.IsInsideLibaryEnvironment())
                    {
                        return;
                    }

                    var sCompFamIsSame = BlockUtil.CompareOmsCpuFamilyKeys(sourceTarget, targetTarget);
                    BlockUtil.DoTargetDependentAdaptation(targetObject, sCompFamIsSame);
                    targetObject.SetPreferablyRenumbered();
                    return;
                }

                // Function block templates get only the library-type handling and no interface
                // copy.
                if (sourceType.IsTypeOf(m_FunctionBlockTemplateDataTypeInfo))
                {
                    // Libdatatypes are only refered by numbers, so the only thing to do is to remove them when new OMS-Target is used.
                    OnCopyLibraryType(sourceObject, targetObject);
                    return;
                }

                // All remaining block types get the interface copy here. The copy stops when that
                // leaves the target deleted or being deleted.
                InterfaceModelHelper.OnCopy(action, sourceObject, targetObject, copyContext);

                if (targetObject.IsDeleted || targetObject.IsDeleting)
                {
                    return;
                }

                // This branch is taken for a source inside a library environment whose root is
                // neither a master copy nor a version object. It always returns, even when no
                // block object can be obtained for the target.
                if (sourceObject.IsInsideLibaryEnvironment() && !sourceObject.Context.EnvironmentRootObject.GetObjectType().IsTypeOf(typeof(LibraryMasterCopyData)) &&
                    !sourceObject.Context.EnvironmentRootObject.GetObjectType().IsTypeOf(typeof(VersionObjectBase)))
                {
                    IIECPLObject block = targetObject.GetIECPLObject();

                    if (block != null)
                    {
                        targetObject.SetPreferablyRenumbered();

                        ExecuteCreateHookForIecplObject(block, HookingContext.CreateBySyslibCopyOpen);

                        // The block is recompiled through the protected compiler only when the
                        // library version service allows version storage on the destination
                        // controller.
                        if (targetObject.LoadDlc<ILibraryVersionServiceInternal>("Siemens.Welrator.PlcLanguages.BlockLogic.LibraryVersionService").VersionStorageIsAllowed(targetTarget))
                        {
                            ((IBlockCompileSupportProtectedCompiler)sourceSwTargetInfo.Services.Get<IBlockCompileSupport>()).Recode(block as IPlusCodeBlock);
                        }
                    }
                    return;
                }

                // Blocks flagged to be skipped during make stop here, after the interface copy and
                // before any adaptation.
                if (generalBlockData.SkipDuringMake)
                {
                    return;
                }

                var coreAttributes = targetObject.GetCoreAttributes();
                // Copy protection without a password takes the short path: copy hook and interface
                // revalidation. With a password the switch breaks out to the general path below.
                switch (coreAttributes.Protection)
                {
                    case ProtectionMode.Copy:
                        {
                            if (String.IsNullOrEmpty(coreAttributes.Password))
                            {
                                ExecuteCopyHook(action, sourceObject, targetObject, copyContext);

                                BlockUtil.ForceRevalidateBlockInterface(targetObject, sourceObject);
                                return;
                            }
                            break;
                        }
                    case ProtectionMode.KnowHow:
                        {
                            // Know-how protected code blocks that cannot be recompiled take the
                            // short path. Example: a subtype starting with OB.SMC on an
                            // Automation400Compact scope can be recompiled, so that block breaks
                            // out to the general path instead.
                            if (targetObject.IsTypeOf(CodeBlockData.FullName))
                            {
                                IIECPLObject tarBlock = targetObject.GetIECPLObject();
                                if (tarBlock == null || !SystemKnowHowProtectedBlockCanBeRecompiled(tarBlock))
                                {
                                    ExecuteCopyHook(action, sourceObject, targetObject, copyContext);

                                    BlockUtil.ForceRevalidateBlockInterface(targetObject, sourceObject);

                                    // Pip and event handling runs only when the source target is a
                                    // Plus PLC and the block type is CodeBlock.
                                    if (sourceTarget != null && GetSwTarget(sourceTarget).IsPlusPLC && generalBlockData.BlockType == BlockType.CodeBlock)
                                    {
                                        HandlePipAndEventOnCopyCodeBlockData(sourceObject, targetObject, copyContext);
                                    }

                                    // The target-dependent adaptation on this short path runs only
                                    // for password-protected blocks outside a library environment
                                    // that are not deleted.
                                    if (String.IsNullOrEmpty(coreAttributes.Password) == false && targetObject.IsInsideLibaryEnvironment() == false && targetObject.IsDeleted == false)
                                    {
                                        var sCompFamIsSame = BlockUtil.CompareOmsCpuFamilyKeys(sourceTarget, targetTarget);
                                        BlockUtil.DoTargetDependentAdaptation(targetObject, sCompFamIsSame);
                                    }

                                    return;
                                }
                            }
                            break;
                        }
                }

                // The general path adapts only targets outside a library environment. A classic
                // PLC block carrying the NotSupportedAfterUpload expando also increments the
                // counter on the destination controller.
                if (!targetObject.IsInsideLibaryEnvironment())
                {
                    OnCopyDoBlockAdaptation(sourceObject, generalBlockData, sourceSwTargetInfo);
                    targetObject.SetPreferablyRenumbered();
                    var sCompFamIsSame = BlockUtil.CompareOmsCpuFamilyKeys(sourceTarget, targetTarget);
                    BlockUtil.DoTargetDependentAdaptation(targetObject, sCompFamIsSame);
                    var notSupportedAfterUpload = sourceSwTargetInfo.IsClassicPLC && targetObject.GetIECPLExpandoData("NotSupportedAfterUpload", false);
                    if (notSupportedAfterUpload)
                    {
                        ProgramInformation.IncrementNotSupportedAfterUpload(targetTarget);
                    }
                }

                // Only code blocks and data blocks are supported on this path. Any other type
                // throws NotImplementedException, and the finally block still updates the make
                // info.
                if (sourceObject.IsTypeOf(CodeBlockData.FullName))
                {
                    OnCopyCodeBlockData(sourceObject, targetObject, sourceSwTargetInfo, copyContext);
                }
                else if (sourceObject.IsTypeOf(DataBlockData.FullName))
                {
                    OnCopyDatablockData(sourceObject, targetObject, sourceSwTargetInfo);
                }
                else
                {
                    throw new NotImplementedException("Copy hook for type " + sourceType.Name);
                }

                // AdaptMemorySignatureModeAttributeBasedOnTarget adapts also the target type. Even if the source IsClassic...("OMS_5...") and the target blocktype not supports the attrreibute.
                // Because of this, we need to resolved this issue in adapting target typen. Which should be done by this call directly or in one of the calls above
                if (sourceTarget != null)
                {
                    MemoryLayoutSignatureServiceUtil.Instance.AdaptMemorySignatureModeAttributeBasedOnTarget(targetObject,
                        sourceSwTargetInfo.IsClassicPLC, GetSwTarget(sourceTarget).IsClassicPLC);
                }

                // Technological data blocks skip the client copy hooks unless the destination is a
                // classic PLC; every other block runs them.
                if (!sourceObject.IsTypeOf(TechnologicalDataBlockData.FullName) || sourceSwTargetInfo.IsClassicPLC)
                {
                    ExecuteCopyHook(action, sourceObject, targetObject, copyContext);
                }

                // Stops when the hooks above left the target deleted.
                if (targetObject.IsDeleted)
                {
                    return;
                }

                // The STN timestamp is set only for unprotected blocks whose name differs from the
                // source's name, and it uses the same instant as CreationId.
                if (coreAttributes.Protection == ProtectionMode.None && sourceObject.GetName() != coreAttributes.Name)
                {
                    targetObject.GetIECPLObject().TimeStamps.Set(TimestampType.STN, now);
                }
            }
            finally
            {
                IecplObjectBase.UpdateMakeInfoOnCopy(sourceObject, targetObject);
            }
        }

        private static bool SystemKnowHowProtectedBlockCanBeRecompiled(IIECPLObject block)
        {
            // Both conditions must hold: the subtype starts with OB.SMC, compared without regard
            // to case, and the PLC scope is Automation400Compact.
            return block.Subtype.StartsWith("OB.SMC", StringComparison.OrdinalIgnoreCase) &&
                block.PLC.PlcScope == PlcScope.Automation400Compact;
        }

        //expando: SPL-20926. For export-messages needed:
        private static void SaveOBConstantAsExpando(ICoreObject sourceObject, ICoreObject targetObject)
        {
            // The constant is stored only when it is neither null nor empty, so in that case the
            // target gets no OB_Constant expando.
            IOBConstantManger l_ObManager = GetObManager(sourceObject);
            String l_OBConstant = GetOBConstantFromManager(l_ObManager, sourceObject);
            if (string.IsNullOrEmpty(l_OBConstant) == false)
            {
                targetObject.SetExpandoAttribute("OB_Constant", l_OBConstant);
            }
        }

        private void CopyMddPersistentCacheIfNeeded(ICoreObject sourceTarget, ICoreObject targetObject)
        {
            // The persistences are compared as objects. When the source target and the copied
            // block share a persistence, no cache update is made.
            if (sourceTarget.Persistence != targetObject.Persistence)
            {
                m_WorkingContext.DlcManager.LoadByDlcId<IMddPersistentCache>(DlcIds.Iecpl.BlockLogic.MddPersistentCache)
                                .UpdatePersistentCache_OfCopiedTarget(targetObject.GetTarget(), sourceTarget);
            }
        }

        private static void OnCopyAdaptUdtForMddRelevantChanges(ICoreObject sourceObject, ICoreObject targetObject)
        {
            // Returns without changes when either object is null, when either side is not a Plus
            // PLC, or when either compile attribute set is not the Plus compile interface.
            if (sourceObject == null || targetObject == null)
            {
                return;
            }

            if (GetSwTarget(sourceObject) is not VELVOTROInfo sourceInfo || !sourceInfo.IsPlusPLC || GetSwTarget(targetObject) is not VELVOTROInfo targetInfo || !targetInfo.IsPlusPLC)
            {
                return;
            }

            if (sourceInfo.MDD.CompileAttributes is not IMDDPlusServiceCompile sourceCompileAttributes || targetInfo.MDD.CompileAttributes is not IMDDPlusServiceCompile targetCompileAttributes)
            {
                return;
            }

            // When both the compact type info and the sorted configured types compare equal, the
            // layouts match and the target needs no recompile.
            if (sourceCompileAttributes.CompactTypeInfo == targetCompileAttributes.CompactTypeInfo &&
                sourceCompileAttributes.LIDSortedConfiguredTypes == targetCompileAttributes.LIDSortedConfiguredTypes)
            {
                return;
            }

            // Otherwise the interface is marked for make and every compile artifact is flagged as
            // needed.
            targetObject.SetMakeInterface(true);
            targetObject.GetAttributeSet<IGeneralBlockSourceData>().CompileArtifacts = CompileNeededFor.All;
        }

    #endregion

    #region IBlockServiceInternal Members

        void IBlockServiceInternal.ExecuteClientCopyHook(Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            // Gives other components access to the same client copy hooks that OnCopyImpl runs.
            ExecuteCopyHook(action, sourceObject, targetObject, copyContext);
        }

        IDisposable IBlockServiceInternal.RegisterCopyAction(ICoreObject sourceObject, Func<ICoreObject, ICoreObject, bool> runInCopyHook)
        {
            if (sourceObject == null)
            {
                throw new ArgumentNullException(nameof(sourceObject));
            }

            if (runInCopyHook == null)
            {
                throw new ArgumentNullException(nameof(runInCopyHook));
            }

            // Only one registration can exist at a time; a second one throws and names the source
            // that is already registered.
            if (m_CopySourceObject != null)
            {
                throw new BlockLogicException("A copy-action is already registered for " + m_CopySourceObject.GetName());
            }

            m_CopySourceObject = sourceObject;
            m_CopyAction = runInCopyHook;
            // Disposing the returned handle clears both fields without condition, ending the
            // registration whether or not OnCopy has used it.
            return OnDispose.Invoke(() =>
                                    {
                                        m_CopySourceObject = null;
                                        m_CopyAction = null;
                                    });
        }

    #endregion
    }
}
