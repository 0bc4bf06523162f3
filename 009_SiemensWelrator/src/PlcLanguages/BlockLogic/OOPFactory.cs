/*
 * Creates and wires up the business logic for OOP class and method blocks. It also creates new
 * class and method blocks, adapts copied blocks through a copy hook, and finds free block numbers.
 * Attach resolves the object types it needs and subscribes to controller-target create and delete
 * events, and Detach undoes both. Block lists come either from the online block service or from a
 * core-context query whose prepared expression is cached by query text. GetNextFreeBlockNumber
 * uses a recursive halving search over those number-sorted lists. The command-target members take
 * part in no command.
 */
using Siemens.Automation.ObjectFrame.Filter;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    #region Using directives
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.NameService;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.Common.Notification;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Model.OOP;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Notification;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
    using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

    #endregion

    internal sealed partial class OOPFactory : BusinessLogicDlc, ICommandTarget, IOOPService, ICopyHook, ICoreHook
    {
        #region Member variables

        /// <summary>
        /// Type descriptors resolved from the meta model in Attach and null until then;
        /// GetTargetObject uses the two controller-target types to decide when it has reached a
        /// target, and the class type limits the unfiltered block lookup.
        /// </summary>
        private IObjectTypeInfo m_MethodBlockTypeInfo;
        private IObjectTypeInfo m_ControllerTargetTypeInfo;
        private IObjectTypeInfo m_OnlineControllerTargetTypeInfo;
        private IObjectTypeInfo m_ClassBlockTypeInfo;
        /// <summary>
        /// Event source for controller-target objects, kept so that Detach can unsubscribe the same
        /// handlers that Attach added.
        /// </summary>
        private Siemens.Automation.ObjectFrame.Events.ICoreObjectManagerEvents m_ControllerTargetEvents;

        /// <summary>
        /// Query expressions keyed by their full query text, each created and prepared once and
        /// then reused; only DB, FC and FB queries without a language or with STL are stored here.
        /// </summary>
        private readonly PEDictionary<string, Siemens.Automation.ObjectFrame.Filter.IQueryExpression> m_QueryDictionary = new PEDictionary<string, Siemens.Automation.ObjectFrame.Filter.IQueryExpression>();
        /// <summary>
        /// Browsable list of controller targets that the create and delete handlers keep in step
        /// with the core model; Detach disposes it and clears the field.
        /// </summary>
        private BrowsableCollection m_ControllerTargets;
        /// <summary>
        /// Filled lazily by NotificationServiceIecplObjects and reused on every later access.
        /// </summary>
        private IecplObjectNotificationService m_IecplObjectNotificationService;
        /// <summary>
        /// Filled lazily by BlockCreationWorkaround; the same instance is then used to suspend
        /// notifications during class creation.
        /// </summary>
        private IBlockFactoryBlockCreationWorkaround m_BlockCreationWorkaround;

        #endregion

        #region Constructors

        public OOPFactory()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Looked up again on each access rather than cached; only used to build the message cell
        /// for the missing-products error in OnCopy.
        /// </summary>
        private IFeedbackService FeedbackService
        {
            get
            {
                return GetCommonService<IFeedbackService>();
            }
        }

        private IecplObjectNotificationService NotificationServiceIecplObjects
        {
            get
            {
                // The common service is fetched once and cast to the concrete class, so a
                // different implementation behind the interface makes this cast throw.
                return m_IecplObjectNotificationService ?? (m_IecplObjectNotificationService = (IecplObjectNotificationService) GetCommonService<IIecplObjectNotificationService>());
            }
        }

        private IBlockFactoryBlockCreationWorkaround BlockCreationWorkaround
        {
            get
            {
                // Loads the DLC under the given name and casts it to the workaround interface; the
                // result is cached so the load happens only on first use.
                return m_BlockCreationWorkaround ?? (m_BlockCreationWorkaround = (IBlockFactoryBlockCreationWorkaround)WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Notification.IecplObjectNotificationService"));
            }
        }

        #endregion

        #region private methods		
        private static IBusinessLogicObject GetBusinessLogicBlock(ICoreObject coreObject)
        {
            // The cast throws InvalidCastException if the object does not support business-logic
            // lookup; the result is whatever business logic is registered under the block-service
            // key.
            var businessLogicConnector = (IBusinessLogicConnector) coreObject;
            return businessLogicConnector.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
        }

        #endregion

        #region BusinessLogicDlc overrides

        /// <summary>
        /// Create the block specific business logic for a core object
        /// </summary>
        /// <param name="coreObject">The core object for the business logic</param>
        /// <param name="serviceCookie">Attach cookie</param>
        /// <returns>The business objects</returns>
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // A null object is a caller error, while a deleted object or one outside any target
            // group simply gets no business logic.
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (coreObject.IsDeleted)
            {
                return null;
            }
            // Objects without a stored target group count as Target when they have a parent, so
            // only parentless objects with group None are rejected here.
            TargetGroup targetGroup = GetTargetGroup(coreObject);
            if (targetGroup == TargetGroup.None)
            {
                return null;
            }
            IBusinessLogicObject blBlock = null;
            if (targetGroup == TargetGroup.Target)
            {
                // Only class and method data get business logic; any other type in the Target
                // group falls through and null is returned.
                TypeId coreObjectTypeId = coreObject.GetObjectType().Id;
                if (coreObjectTypeId == ClassData.TypeId)
                {
                    blBlock = new ClassBlock(coreObject, serviceCookie);
                }
                else if (coreObjectTypeId == MethodData.TypeId)
                {
                    // A method block needs the business logic of its owning class: for a type
                    // reference it is the parent object, otherwise the object linked through the
                    // method's Class relation.
                    var classBlock = (IClassBlock)GetBusinessLogicBlock(coreObject.IsTRef ? coreObject.GetParent() : coreObject.GetLinkedObject(MethodData.Class));
                    blBlock = new MethodBlock(classBlock, coreObject, serviceCookie);
                }
            }
            return blBlock;
        }

        protected override void Attach()
        {
            // The core context supplies both the meta model used to resolve type descriptors and
            // the per-type event source.
            var coreContext = WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext") as ICoreContext;
            var metaInfo = coreContext.Meta;

            m_MethodBlockTypeInfo = metaInfo.GetObjectType(MethodData.TypeId);
            m_ControllerTargetTypeInfo = metaInfo.GetObjectType(ControllerTargetData.TypeId);
            m_OnlineControllerTargetTypeInfo = metaInfo.GetObjectType(OnlineTargetData.TypeId);
            m_ClassBlockTypeInfo = metaInfo.GetObjectType(ClassData.TypeId);

            // If the controller-target type is not known to the meta model, no events are
            // subscribed and m_ControllerTargetEvents stays null, which Detach then skips.
            if (m_ControllerTargetTypeInfo != null)
            {
                m_ControllerTargetEvents = coreContext.GetObjectManagerEvents(m_ControllerTargetTypeInfo);
                m_ControllerTargetEvents.ObjectCreatedEvent += OnControllerTargetObjectCreatedEvent;
                m_ControllerTargetEvents.ObjectDeletedEvent += OnControllerTargetObjectDeletedEvent;
            }
        }

        protected override void Detach()
        {
            // The handlers are removed from the same event source they were added to, and the
            // field is cleared so that a second Detach does nothing.
            if (m_ControllerTargetEvents != null)
            {
                m_ControllerTargetEvents.ObjectCreatedEvent -= OnControllerTargetObjectCreatedEvent;
                m_ControllerTargetEvents.ObjectDeletedEvent -= OnControllerTargetObjectDeletedEvent;
                m_ControllerTargetEvents = null;
            }

            // The controller-target list is disposed and cleared, so the event handlers would
            // return early even if they were still called.
            if (m_ControllerTargets!=null)
            {
                m_ControllerTargets.Dispose();
            }
            m_ControllerTargets = null;
        }
        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// This target takes part in no command: it records no macro, reports no description,
        /// claims no responsibility and disables every command UI it is asked about.
        /// </summary>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Any non-null command is accepted as Ok without doing anything.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("");
            detailedDescription = new MultiLanguageString("");
            tooltipText = new MultiLanguageString("");
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            return TargetUndoBehavior.Undoable;
        }

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Never responsible for a command, so the command system should not route commands
            // here.
            return false;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }
            // The command is shown disabled, and false is returned as the method's result.
            updateUI.Enabled = false;
            return false;
        }

        #endregion

        #region IecplFactory Members

        /// <summary>
        /// Creates a class block under parent, after checking that the parent belongs to a target
        /// with OOP support and that the name is unique; on any failure the partly created object
        /// is deleted and the exception is passed on.
        /// </summary>
        public IClassBlock CreateClassBlock(ICoreObject parent, string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            // Important: Not GetTarget() 
            ITargetInfoContainer targetInfoContainer = IecplUtilities.GetTargetInfo(parent);
            // The target info is taken from the parent itself; a parent with no related controller
            // target cannot hold a class block.
            if(targetInfoContainer == null)
            {
                throw new BlockLogicException("Parent not related to a controller target!!!");
            }

            // Targets whose feature set reports NoOOP cannot host class blocks at all.
            if (targetInfoContainer.GetFeatureSet<IInternalFeatureSet>().OOPLevel() == OOPFeatureLevel.NoOOP)
            {
                throw new BlockLogicException("OOP feature not set");
            }

            // The name counts as unique only if the target's factory returns it unchanged; any
            // adjusted suggestion means a clash, so the creation is refused.
            if (((IBlockFactorySupport)targetInfoContainer.Factory).GetUniqueName(name, BlockClass.UNKNOWN, null) != name)
            {
                throw new BlockLogicException("Class name not unique");
            }

            // The workaround suspension is disposed at the end of this block whatever the outcome,
            // but AllowNotification is called only when creation succeeded.
            using (var notifySuspension = BlockCreationWorkaround.SuspendNotification())
            {
                ICoreObject coreObject = null;
                IClassBlock classBlock;
                // Records whether the target's notifications were suspended; it decides the
                // argument passed on resume and whether AllowNotification is called.
                bool suspended = false;
                try
                {
                                    // Notifications for the whole controller target are held back
                                    // while the object, its interface and its create hook are set
                                    // up.
                                    NotificationServiceIecplObjects.SuspendNotificationsForTarget(targetInfoContainer.ControllerTarget, false);
                    suspended = true;
                                    coreObject = CreateClassBlockImplementation(parent, name,BlockClass.Class, number, language, initialValues);
                                    // The business logic is fetched through the connector and its
                                    // block interface is initialised with no arguments before the
                                    // create hook runs.
                                    classBlock = (IClassBlock)GetBusinessLogicBlock(coreObject);
                    ((IBLBlockInterfaceInternal)classBlock.BlockInterface).Initialize(null, null);
                                    // The create hook runs while the timestamp lockout is
                                    // suspended, so changes made by the hook are not blocked by
                                    // the timestamps.
                                    using (classBlock.TimeStamps.SuspendLockout())
                                    {
                        InternalUtilities.ExecuteCreateHook(classBlock, HookingContext.Any);
                    }
                }
                catch
                {
                    // If creation failed after the core object existed, it is deleted so that no
                    // half-built block stays under the parent.
                    if (coreObject != null)
                    {
                        coreObject.Delete();
                    }
                    // Clearing the flag makes the finally block resume with false and skip
                    // AllowNotification.
                    suspended = false;
                    throw;
                }
                finally
                {
                                     // Resume always runs, including when the suspend call itself
                                     // threw; the flag tells it whether the creation went through.
                                     NotificationServiceIecplObjects.ResumeNotificationsFor(targetInfoContainer.ControllerTarget, suspended);
                    if (suspended)
                    {
                        notifySuspension.AllowNotification();
                    }
                }

                return classBlock;
            }
        }

        /// <summary>
        /// Creates a method block under parent after a name-uniqueness check; a negative number
        /// asks for automatic numbering, and any failure deletes the new object and rethrows.
        /// </summary>
        public IMethodBlock CreateMethodBlock(ICoreObject parent, string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues)
                {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // Uniqueness is judged by the parent's block service for the Method block type.
            if (!parent.GetCommonService<IBlockService>().IsNameUnique(parent, name, (ExtendedBlockType)(BlockClass.Method), TRefBehaviour.UseSourceContextperetry))
            {
                throw new BlockLogicException("Method name not unique");
            }

            bool autoNumber = false;
            ICoreObject coreObject = null;

            // The controller target is found by walking up from parent; it is needed both as the
            // scope for number search and to reject parents outside any target.
            ICoreObject target = GetTargetObject(parent);
            if (target == null)
            {
                throw new BlockLogicException("Parent not related to a controller target !!!");
            }

            // Automatic numbering starts at 1; for example, with methods already numbered 1, 2 and
            // 5, GetNextFreeBlockNumber returns 3 unless 3 is reserved. A result of -1 is passed
            // on unchanged.
            if (number < 0)
            {
                number = GetNextFreeBlockNumber(target, BlockClass.Method, 1);
                autoNumber = true;
            }
            IMethodBlock retVal;
            try
            {
                // autoNumber tells the implementation whether the number was chosen here or given
                // by the caller.
                coreObject = CreateMethodBlockImplementation(parent, name, BlockClass.Method, number, autoNumber, language, initialValues);
                retVal = (IMethodBlock)GetBusinessLogicBlock(coreObject);
                ((IBLBlockInterfaceInternal)retVal.BlockInterface).Initialize(null, null);
                using (retVal.TimeStamps.SuspendLockout())
                {
                    // An empty compile unit in the given language is appended unless initialValues
                    // holds AddEmptyUnit set to false; a null collection or a missing key both
                    // lead to the insert.
                    if (initialValues == null || initialValues["AddEmptyUnit"] == null || (bool)initialValues["AddEmptyUnit"])
                        {
                            var compileUnitCollection = retVal.CompileUnits;
                            compileUnitCollection.InsertNewCompileUnitAt(compileUnitCollection.Count, language);
                    }
                }
            }
            catch
            {
                // On any failure the new core object is deleted before the exception is rethrown,
                // so callers never see a half-built method.
                if (coreObject != null)
                {
                    coreObject.Delete();
                }
                throw;
            }
            return retVal;
        }

        #endregion

        #region ICopyHook
        /// <summary>
        /// Copy hook for blocks: it refreshes identity, fingerprint and target-dependent data on
        /// the copy, runs the general block copy hook, and then updates the copied timestamp and
        /// the make information.
        /// </summary>
        void ICopyHook.OnCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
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
            // All changes to the copy are made inside a write-permission scope that covers the
            // whole hook.
            using (IecplObjectBase.AllowWriteToObject())
            {
            // Business logic already attached to the copy is disposed before the copy's attributes
            // are changed below.
            if (((IBusinessLogicConnector)targetObject).HasBusinessLogic("PlcLanguages.BlockLogic.BlockService"))
            {
                var disposable = targetObject.GetIECPLObject() as IDisposable;
                disposable.Dispose();
            }

                ICoreObject sourceTarget = sourceObject.GetTarget();
                ICoreObject targetTarget = targetObject.GetTarget();

                // A copy into a target is refused with a CopyMoveException carrying a
                // release-management message cell when products that target needs are missing.
                if (targetTarget != null)
                {
                    // If the target has missing products for this operation, return message cell & throw an exception
                    MultiLanguageString missingProductsMsg = ReleaseManagementUtils.GetMissingProductsAsString(targetTarget);
                    if (missingProductsMsg != null)
                    {
                        MessageCellParameters messageCellParameters = new MessageCellParameters(null, missingProductsMsg);
                        throw new CopyMoveException(FeedbackService.CreateMessageCell("Automation-CommonServices-ReleaseManagement", "MissingProductsError", null, messageCellParameters));
                    }
                }
                else
                {
                    // Cut & Paste without target devices
                    if(sourceTarget == null)
                    {
                        // With neither a source nor a destination target there is nothing
                        // target-dependent to adapt, so the rest of the hook is skipped.
                        return;
                    }
                }

                // The same UTC instant is used for the new creation id (its ticks) and, later, for
                // the Copied timestamp, so both carry the same time.
                DateTime creationTime = DateTimeExtensions.EnhancedUtcNow;
                var generalBlockSourceData = targetObject.GetAttributeSet<IGeneralBlockSourceData>();
                generalBlockSourceData.CreationId = creationTime.Ticks;

                // The general fingerprint of the copy is invalidated because its identity data has
                // just changed.
                targetObject.InvalidateFingerprint(FingerprintId.General);
                OnCopyAddTargetFamilyAttribute(sourceObject, targetObject);

                // Interface version handling runs first, then the interface model's own copy step,
                // both before the target-dependent adaptation.
                InterfaceModelHelper.HandleBlockInterfaceVersion(sourceObject, targetObject,null);
                InterfaceModelHelper.OnCopy(action, sourceObject, targetObject, copyContext);

                // Renumbering flags and target adaptation apply only to copies outside the library
                // environment.
                if (!IecplUtilities.IsInsideLibaryEnvironment(targetObject))
                {
                    if (targetObject.IsTypeOf(ClassData.FullName) && generalBlockSourceData.AutoNumber)
                    {
                        // In FNGERIXX-41046, it has been decided to renumber all block numbers in a folder at the end of the
                        // copy operation, if there is at least one block with block.PreferablyRenumbered == true.
                        // A new OCM is needed, whenever a block which is encapsulated in a class is copied.
                        targetObject.SetIECPLExpandoData("PreferablyRenumbered", true);
                    }

                    // The copy counts as internal when the source and destination targets have
                    // matching CPU family keys, and the adaptation depends on that.
                    bool isInternalCopy = BlockUtil.CompareOmsCpuFamilyKeys(sourceTarget, targetTarget);
                    BlockUtil.DoTargetDependentAdaptation(targetObject, isInternalCopy);
                }

                // The general block copy hook may delete the copy, so the state of the copy is
                // checked right after it.
                BlockFactory.ExecuteCopyHook(action, sourceObject, targetObject, copyContext);

                if (targetObject.IsDeleted)
                {
                    return;
                }

                var coreAttributes = targetObject.GetCoreAttributes();
                // The Copied timestamp is set only for unprotected copies whose name differs from
                // the source name.
                if ((coreAttributes.Protection == ProtectionMode.None) && (!sourceObject.GetName().Equals(coreAttributes.Name)))
                {
                    // set isCopied-time to avoid automatic generation of current date and time!
                    targetObject.GetIECPLObject().TimeStamps.Set(TimestampType.Copied, creationTime);
                }
                // Don't UpdatMakeInformation if:
                // source object is insinde the library environment (AND)
                // target object is in the library environment
                // This excludes a copy from the library to the library
                if (!IecplUtilities.IsInsideLibaryEnvironment(sourceObject) || !IecplUtilities.IsInsideLibaryEnvironment(targetObject))
                { 
                    // Make information is skipped only when both source and copy are in the
                    // library environment; every other combination updates it.
                    UpdateMakeInformation(sourceObject, targetObject, copyContext);
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reads the stored target group and treats None as Target for any object that has a
        /// parent, so only parentless objects stay None.
        /// </summary>
        private static TargetGroup GetTargetGroup(ICoreObject coreObject)
        {
            var targetGroup = coreObject.GetAttributeSet<IGeneralBlockSourceData>().TargetGroup;
            if (targetGroup == TargetGroup.None && coreObject.GetParent() != null)
            {
                targetGroup = TargetGroup.Target;
            }
            return targetGroup;
        }

        /// <summary>
        /// Get the target object
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        private ICoreObject GetTargetObject(ICoreObject child)
        {
            if (child == null)
            {
                return null;
            }
            // Starts from the object's own target, or the object itself when it has none, and
            // accepts it only if it is an offline controller target, an online controller target
            // or a card reader slot.
            ICoreObject retVal = child.GetTarget() ?? child;
            IObjectTypeInfo typeInfo = retVal.GetObjectType();
            if (!typeInfo.IsTypeOf(m_ControllerTargetTypeInfo) &&
                !typeInfo.IsTypeOf(m_OnlineControllerTargetTypeInfo)&&
                !typeInfo.IsTypeOf(CardReaderSlotData.FullName))
            {
                // Otherwise the search moves one level up from child itself and recurses; it
                // returns null once an object without a parent is reached.
                retVal = child.GetParent();
                return GetTargetObject(retVal);
            }
            return retVal;
        }

        private void OnControllerTargetObjectDeletedEvent(object sender, Automation.ObjectFrame.Events.CoreObjectEventArgs e)
        {
            // Nothing is tracked while the list is missing, disposed or set to browse nothing, so
            // created and deleted targets are ignored in those states.
            if (m_ControllerTargets == null || m_ControllerTargets.IsDisposed || m_ControllerTargets.Behavior == BrowsableCollectionBehavior.BrowseNothing)
            {
                return;
            }
            if (e.Object != null)
            {
                // Only objects already in the list are removed, so a delete event for an unknown
                // object has no effect.
                if (m_ControllerTargets.Contains((IBrowsable)e.Object))
                {
                    m_ControllerTargets.Remove((IBrowsable)e.Object);
                }
            }
        }

        private void OnControllerTargetObjectCreatedEvent(object sender, Automation.ObjectFrame.Events.CoreObjectEventArgs e)
        {
            if (m_ControllerTargets == null || m_ControllerTargets.IsDisposed || m_ControllerTargets.Behavior == BrowsableCollectionBehavior.BrowseNothing)
            {
                return;
            }
            if (e.Object != null)
            {
                // The Contains check keeps a target from being added twice when the same create
                // event arrives again.
                if (!m_ControllerTargets.Contains((IBrowsable)e.Object))
                {
                    m_ControllerTargets.Add((IBrowsable)e.Object);
                }
            }
        }

        /// <summary>
        /// returns the next free number for a block from a specific number with regard to reserved block numbers
        /// </summary>
        /// <param name="parent">parent object where the blocks are placed in</param>
        /// <param name="type">block type</param>
        /// <param name="fromNumber">number to start with</param>
        /// <returns>next free number</returns>
        public int GetNextFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // endPos is the index of the last block; -1 for an empty or null list, which
            // IsNumberFree treats as fully free.
            int endPos = -1;
            int startPos = fromNumber;
            const int lowerRange = 0;
            
            // The lookup has no language filter, so existing blocks of this type come back sorted
            // by number ascending, which the halving search in IsNumberFree relies on.
            var existingBlocks = GetBlocksByTypeAndLanguage(parent, type, ProgrammingLanguage.NONE);
            if (existingBlocks != null)
            {
                endPos = existingBlocks.Count - 1;
            }
            // The target of parent decides which numbers are reserved by its exclude ranges; with
            // no target nothing is reserved.
            var controllerTarget = parent.GetTarget();
            // Steps upward one number at a time until it finds one that no existing block uses and
            // no exclude range holds; for example, from 1 with blocks numbered 1, 2 and 5 it stops
            // at 3.
            while (!IsNumberFree(startPos, lowerRange, endPos, existingBlocks) || IsReservedNumber(type, startPos, controllerTarget))
            {
                startPos++;
            }

            // Numbers above 65535 are reported as -1, meaning no free number was found in range.
            if (startPos > 65535)
            {
                return -1;
            }

            return startPos;
        }

        /// <summary>
        /// searches for a free number in a (presorted) collection of blocks. The search is realized 
        /// by bisecting ranges and comparing outer values of a range to nummer to search for.
        /// Blocks can only be numbered solely in a range from 1 - 2^'n'-1, where 'n' depends on the CPU.
        /// The algorithm searches disjunct subranges of the collected number space .
        /// </summary>
        /// <param name="number">number to search for</param>
        /// <param name="startPos">start position in range</param>
        /// <param name="endPos">end position in range</param>
        /// <param name="blocks">list of blocks</param>
        /// <returns>true if number is free</returns>
        private static bool IsNumberFree(int number, int startPos, int endPos, IList blocks)
        {
            // With no blocks every number is free.
            if (blocks == null || blocks.Count == 0)
            {
                return true;
            }
            int checkNumber;
            // Two neighbouring positions remain: the number is free only if neither block carries
            // it. With numbers 1, 2 and 5 and a search for 3, the range shrinks to positions 1 and
            // 2, neither holds 3, so the result is true.
            if ((endPos - startPos) == 1)
            {
                checkNumber = GetBlockOrUdtNumber((ICoreObject)blocks[endPos]);
                if (checkNumber != number)
                {
                    // The lower position is read only when it is a valid index; a position below
                    // zero means only the upper block is compared.
                    if (startPos >  -1)
                    {
                        checkNumber = GetBlockOrUdtNumber((ICoreObject)blocks[startPos]);
                        if (checkNumber != number)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                
                return false;
            }

            // A single position remains: the number is free exactly when that block has a
            // different number.
            if ((endPos - startPos) == 0)
            {
                checkNumber = GetBlockOrUdtNumber(blocks[endPos] as ICoreObject);
                if (checkNumber != number)
                {
                    return true;
                }

                return false;
            }

            // The range is halved around its centre, and the centre stays part of both halves
            // because the recursion passes centerPos as a bound.
            var centerPos = (startPos + endPos) / 2;
            checkNumber = GetBlockOrUdtNumber((ICoreObject)blocks[centerPos]);

            // The centre block's number is lower than the search value, so only the upper half can
            // hold it; for example, searching 5 in 1, 2 and 5 moves to positions 1 and 2, where
            // position 2 matches and the result is false.
            if (checkNumber < number)
            {
                return IsNumberFree(number, centerPos, endPos, blocks);
            }

            if (checkNumber == number)
            {
                return false;
            }

            // The centre number is higher than the search value, so the search continues in the
            // lower half.
            return IsNumberFree(number, startPos, centerPos, blocks);
        }

        /// <summary>
        /// get all blocks of a special type and programming language
        /// </summary>
        /// <param name="parent">cpu controller target</param>
        /// <param name="type">block type</param>
        /// <param name="language">language type</param>
        /// <returns>list of blocks</returns>
        public IList GetBlocksByTypeAndLanguage(ICoreObject parent, BlockClass type, ProgrammingLanguage language)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // The lookup runs against the enclosing controller target, and a parent outside any
            // target yields an empty array rather than null.
            ICoreObject target = GetTargetObject(parent);
            if (target == null)
            {
                return new ICoreObject[0];
            }

            IObjectTypeInfo typeInfo = target.GetObjectType();
            // Uses the given TargetObject as hint, sorts the list afterwards with CompareBlocksInFolders in OnlineBlockService.GetBlockObjects
            if (typeInfo.IsTypeOf(OnlineObjectData.FullName) || typeInfo.IsTypeOf(CardReaderSlotData.FullName))
            {
                // Online targets and card reader slots are handled by the online block service
                // instead of a query.
                return GetBlocksByTypeAndLanguage_Online(target, type, language);
            }

            QueryString queryString;
            // With neither filter, the blocks are read by following the target's software-object
            // links recursively, restricted to the class block type; the result is not ordered by
            // number.
            if ((type == BlockClass.UNKNOWN) && (language == ProgrammingLanguage.NONE))
            {
                // If neither language nor block class are used as criteria, use DOL functions (much more performant)
                var objectTypeInfo = new IObjectTypeInfo[]
                                               {
                                                   m_ClassBlockTypeInfo
                                               };
                // The linked-object collection is disposed after its items are copied into an
                // array.
                using (ICoreObjectCollection coreObjects = target.GetLinkedObjects(BaseTargetData.SWObjectsBelongingToMe, objectTypeInfo, GetLinkedObjectsFlags.BrowseRecursive))
                {
                    if(coreObjects.Count == 0)
                    {
                        return new ICoreObject[0];
                    }

                    return coreObjects.ToArray();
                }
            }
            queryString = null;

            // The constructor is chosen by which filters are set; the type-and-language form
            // accepts only code and data block types and throws ArgumentException for any other.
            if (type != BlockClass.UNKNOWN && language != ProgrammingLanguage.NONE)
            {
                queryString = new QueryString(typeInfo, type, language);
            }
            else if (type != BlockClass.UNKNOWN)
            {
                queryString = new QueryString(typeInfo, type);
            }
            else if (language != ProgrammingLanguage.NONE)
            {
                queryString = new QueryString(typeInfo, language);
            }

            Siemens.Automation.ObjectFrame.Filter.IQueryExpression cachedExpression;
            // Only DB, FC and FB queries with no language or with STL are kept in the cache; every
            // other query expression is created again on each call.
            if ((language == ProgrammingLanguage.NONE || language == ProgrammingLanguage.STL) &&
                (type == BlockClass.DB ||
                 type == BlockClass.FC ||
                 type == BlockClass.FB))
            {
                // The query text is the cache key; a new expression is created and prepared once
                // and then reused for later calls with the same text.
                if (!m_QueryDictionary.TryGetValue(queryString.String, out cachedExpression))
                {
                    cachedExpression = parent.Context.CreateQuery(queryString.String);
                    parent.Context.PrepareQuery(cachedExpression);
                    m_QueryDictionary.Add(queryString.String, cachedExpression);
                }
            }
            else
            {
                cachedExpression = parent.Context.CreateQuery(queryString.String);
            }

            // NOTE: we must iterate once (or more likely twice) over the query expression in order to resolve description elements - CORE-1552
            // Normally the project loader will be prefetching the query and doing the resolution, but this 
            // isn't always the case (e.g. we might be dealing with a library target.)  Sometimes the app
            // ui will make fetch all of the description data to populate the explorer mechanism, which also
            // causes the complete level of blocks to get resolved.
            //
            // Doing this at least works, and, since we cache the query expression this will only be a 
            // one-time only problem.  
            //
            // Iterating the returned enumerator ensures that we won't get back a list of possibly unusable objects

            using (
                IQueryEnumerator enumerator = parent.Context.GetQueryEnumerator(cachedExpression, new[]
                                                                                             {
                                                                                                 target
                                                                                             }))
            {
                // The enumerator is read to the end inside the using block, so the caller gets a
                // complete list and the enumerator is disposed.
                var result = new List<ICoreObject>(32);
                result.AddRange(enumerator.Cast<ICoreObject>());

                return result;
            }
        }

        /// <summary>
        /// Gets all blocks of a special type and programming language from an online target 
        /// </summary>
        /// <remarks>
        /// Uses the online block service because it retrieves the blocks in one call by getting the complete Online Block Tree in one call.
        /// In the past, the block tree was retrieved recursively the folders one by one.
        /// For large amount of blocks and big projects don't work that fine.
        /// </remarks>
        /// <param name="target">Online Project</param>
        /// <param name="type">Block Type</param>
        /// <param name="language">Block language</param>
        /// <returns>List of blocks</returns>
        private static IList GetBlocksByTypeAndLanguage_Online(ICoreObject target, BlockClass type, ProgrammingLanguage language)
        {
            // Only online controller targets and card reader slots are accepted here; anything
            // else is an argument error.
            if (target == null || (!target.IsTypeOf(OnlineObjectData.FullName) && !target.IsTypeOf(CardReaderSlotData.FullName)))
            {
                throw new ArgumentException("target is null or not an online target");
            }
            
            var workingContext = target.GetWorkingContext();
            // The online block service is loaded through the working context of the target itself.
            var onlineService = (IOnlineBlockService)workingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
            if (onlineService == null)
            {
                throw new BlockLogicException("Couldn't load online block service");
            }

            IList allBlocksInTargetOrFolder;

            // If service fails or there is no need for filtering by programming language return current calculated list
            // One call already provided the complete target’ blocks recursively.
            // There is no need for more calls anymore.
            if((onlineService.GetBlockObjects(target,type,out allBlocksInTargetOrFolder) != 0) || (language == ProgrammingLanguage.NONE))
            {
                // A nonzero result from the service, or no language filter, returns the service's
                // list as it is, without any language filtering.
                return allBlocksInTargetOrFolder;
            }

            // Filtering by language builds a new list and leaves the service's list unchanged.
            var returnList =  new List<ICoreObject>();

            // Get the language of every block and compare with the given language
            // Add to the returnList only if they are equal
            foreach (ICoreObject blockObject in allBlocksInTargetOrFolder)
            {
                // Online user types are always left out of a language-filtered result.
                if (blockObject.IsTypeOf(OnlineUserTypeData.FullName))
                {
                    continue;
                }

                var blockBlAttributes = blockObject.GetAttributeSet<IGeneralBlockSourceData>();
                // The two language enums are compared by their integer values, so matching depends
                // on both using the same numbering.
                if ((int)blockBlAttributes.BlockLanguage == (int)language)
                {
                    returnList.Add(blockObject);
                }
            }

            return returnList;
        }

        /// <summary>
        /// get block number for ICoreObject
        /// </summary>
        /// <param name="coreObject">CoreObject</param>
        /// <returns>block number</returns>
        private static int GetBlockOrUdtNumber(ICoreObject coreObject)
        {
            // All block and user-type number lookups in the search go through this one helper.
            return coreObject.GetBlockNumber();
        }

        /// <summary>
        /// method check if number is part of reserved block numbering that has to be kept free
        /// </summary>
        /// <param name="dosType"></param>
        /// <param name="number"></param>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        private static bool IsReservedNumber(BlockClass dosType, int number, ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                return false;
            }
            // Only FB, FC and DB numbers can be reserved; other block classes never are.
            if (dosType != BlockClass.FB && dosType != BlockClass.FC && dosType != BlockClass.DB)
            {
                return false;
            }
            var tInfo = IecplUtilities.GetTargetInfo(controllerTarget);
            var mdd = tInfo.MDD;
            // Targets whose MDD edit attributes do not offer the plus-service edit interface have
            // no reserved numbers.
            var editMdd = mdd.EditAttributes as IMDDPlusServiceEdit;
            if (editMdd == null)
            {
                return false;
            }

            IList<int> excludeRanges = null;
            // Each of the three block classes reads its own list of numbers to leave out of
            // automatic numbering.
            switch (dosType)
            {
                case BlockClass.FB:
                    excludeRanges = editMdd.ExcludeRangesForAutoNumberOfFBs; 
                    break;
                case BlockClass.FC:
                    excludeRanges = editMdd.ExcludeRangesForAutoNumberOfFCs;
                    break;
                case BlockClass.DB:
                    excludeRanges = editMdd.ExcludeRangesForAutoNumberOfDBs; 
                    break;
            }

            // A number is reserved only when that exact value is in the list; a null list reserves
            // nothing.
            return (excludeRanges != null) && excludeRanges.Contains(number);

        }

        /// <summary>
        /// Gives a copied block a TargetFamily expando attribute when it lacks one, taken from the
        /// PLC scope of the source's target, or of the copy's own target when the source lies in
        /// the library.
        /// </summary>
        private static void OnCopyAddTargetFamilyAttribute(ICoreObject sourceObject, ICoreObject targetObject)
        {
            if (sourceObject == null || targetObject == null)
            {
                return;
            }

            if(IecplUtilities.IsInsideLibaryEnvironment(targetObject))
            {
                // Blocks can have the attribute TargetFamily, which is needed for block numbering in the project environment .
                // There is no project environment inside the library, so we do not need to set the TargetFamily on blocks in the library.
                return;
            }

            var expandoData = targetObject.GetIECPLExpandoData();
            object targetFamily = expandoData.GetAttribute("TargetFamily");

            // The copy's own target info is the fallback, used when the source is inside the
            // library environment.
            ICoreObject tmpTarget = targetObject;
            // An existing TargetFamily on the copy is kept and never overwritten.
            if (targetFamily != null)
            {
                return;
            }
            if (!IecplUtilities.IsInsideLibaryEnvironment(sourceObject))
            {
                tmpTarget = sourceObject;
            }
            // The PLC scope of the chosen object's target info is turned into a string and stored
            // as the attribute value.
            string tfAttribute = InternalUtilities.AsString(IecplUtilities.GetTargetInfo(tmpTarget).PlcScope);
            expandoData.SetAttribute("TargetFamily", tfAttribute);
        }

        /// <summary>
        /// Copyhook function to update make information
        /// </summary>
        private static void UpdateMakeInformation(ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
            {
            ICoreObject sourceTarget = sourceObject.GetTarget();
            // When the source's own target is also being copied in this operation, the make
            // information is left unchanged; otherwise it is updated from source to copy.
            if ((sourceTarget != null) && (copyContext.GetCopy(sourceTarget) != null))
            {
                    return;
                }
                IecplObjectBase.UpdateMakeInfoOnCopy(sourceObject, targetObject);

            }

        /// <summary>
        /// returns the needed time stamps
        /// </summary>
        /// <param name="time"></param>
        /// <param name="internalData"></param>
        /// <returns></returns>
        private static PEDictionary<string, object> GenerateTimeStampData(DateTime time, InternalData internalData = null)
        {
            // Builds the eight timestamp entries for a block, keyed by name.
            var timeStampData = new PEDictionary<string, object>(9);

            // Without internal data all eight entries get the given time.
            if (internalData == null)
            {
                timeStampData.Add("CodeModified", time);
                timeStampData.Add("LoadRelevantModified", time);
                timeStampData.Add("Modified", time);
                timeStampData.Add("InterfaceModified", time);
                timeStampData.Add("ParameterModified", time);
                timeStampData.Add("OMSpTypeModified", time);
                timeStampData.Add("StructureModified", time);
                timeStampData.Add("OffsetRelevantModified", time);
            }
            else
            {
                // With internal data, CodeModified, ParameterModified and StructureModified come
                // from the stored timestamps when present, else the given time; Modified and
                // InterfaceModified must be present or the indexer lookup fails.
                var timeStamps = internalData.Timestamps;
                timeStampData.Add("CodeModified", timeStamps.ContainsKey("CodeModified") ? timeStamps["CodeModified"] : time);
                // LoadRelevantModified follows the CodeModified value chosen just above, whether
                // it was stored or the given time.
                timeStampData.Add("LoadRelevantModified", timeStampData["CodeModified"]);
                timeStampData.Add("Modified", timeStamps["Modified"]);
                timeStampData.Add("InterfaceModified", timeStamps["InterfaceModified"]);
                timeStampData.Add("ParameterModified", timeStamps.ContainsKey("ParameterModified") ? timeStamps["ParameterModified"] : time);
                timeStampData.Add("OMSpTypeModified", time);
                timeStampData.Add("StructureModified", timeStamps.ContainsKey("StructureModified") ? timeStamps["StructureModified"] : time);
                // OffsetRelevantModified takes the stored InterfaceModified value, while
                // OMSpTypeModified always takes the given time.
                timeStampData.Add("OffsetRelevantModified",timeStamps["InterfaceModified"]);
            }
            return timeStampData;
        }

        #endregion

        #region private classes
        /// <summary>
        /// Builds the text of a core-context query that selects the blocks linked to a target type,
        /// optionally filtered by block type and language; String returns the finished text.
        /// </summary>
        private sealed class QueryString
        {
            #region Member variables

            /// <summary>
            /// Every query starts with these namespace imports so that the type and enum names in
            /// later clauses resolve.
            /// </summary>
            private const string s_UsingClause = "USING Siemens.Automation.DomainModel " +
                                         "USING Siemens.Welrator.Lang.Model.Blocks " +
                                         "USING Siemens.Welrator.Lang.Model.Idents " +
                                         "USING Siemens.Automation.ObjectFrame ";

            private const string s_SelectClause = "SELECT block.OBJECTS ";
            /// <summary>
            /// Placeholder 0 takes the target type's full name and placeholder 1 the block data
            /// type, which limits the linked objects to that type.
            /// </summary>
            private const string s_FromClause =   "FROM OBJECTS({0}) ta, ta->SWObjectsBelongingToMe<{1}> block ";
            private const string s_FromClauseUDT = "FROM OBJECTS({0}) ta, ta->SWObjectsBelongingToMe<{1}> block ";

            /// <summary>
            /// Placeholders take the enum member names produced by ToString on the block class and
            /// language.
            /// </summary>
            private const string s_WhereClauseType = "block.IGeneralBlockSourceData.BlockType = Enum(BlockType.{0})";
            private const string s_WhereClauseTypeLanguage = "block.IGeneralBlockSourceData.BlockType = Enum(BlockType.{0}) AND block.IGeneralBlockSourceData.BlockLanguage = Enum(ProgrammingLanguage.{1})";
            private const string s_WhereClauseLanguage = "block.IGeneralBlockSourceData.BlockLanguage = Enum(ProgrammingLanguage.{0})";
            /// <summary>
            /// Only the type-only form sorts by block number; the language forms and the DATATYPE
            /// and TEMPLATE queries are unordered.
            /// </summary>
            private const string s_OrderByClause = " ORDER BY block.IGeneralBlockSourceData.Number ASC";
            private const string s_OrderByClauseUDT = " ORDER BY block.IGeneralBlockSourceData.Number ASC";
            private readonly string m_QueryString;

            #endregion
            /// <summary>
            /// OB, FB, FC, SFB and SFC query code blocks, and DB queries data blocks; for FB the
            /// WHERE clause reads BlockType = Enum(BlockType.FB) and the results are ordered by
            /// number.
            /// </summary>
            public QueryString(IObjectTypeInfo targetType, BlockClass type)
            {
                string blockType;

                switch (type)
                {
                    case BlockClass.OB:
                    case BlockClass.FB:
                    case BlockClass.FC:
                    case BlockClass.SFB:
                    case BlockClass.SFC:
                        blockType = "CodeBlockData";
                        break;

                    case BlockClass.DB:
                        blockType = "DataBlockData";
                        break;

                    // UDT, DATATYPE and TEMPLATE each query their own data type with no WHERE
                    // clause and return early; only UDT adds the number ordering.
                    case BlockClass.UDT:
                        m_QueryString = s_UsingClause;
                        m_QueryString += s_SelectClause;
                        m_QueryString += string.Format(s_FromClauseUDT, targetType.FullName, "UserTypeData");
                        m_QueryString += s_OrderByClauseUDT;
                        return;
                    case BlockClass.DATATYPE:
                        m_QueryString = s_UsingClause;
                        m_QueryString += s_SelectClause;
                        m_QueryString += string.Format(s_FromClauseUDT, targetType.FullName, "SystemDatatypeData");
                        return;
                    case BlockClass.TEMPLATE:
                        m_QueryString = s_UsingClause;
                        m_QueryString += s_SelectClause;
                        m_QueryString += string.Format(s_FromClauseUDT, targetType.FullName, "FunctionBlockTemplateData");
                        return;

                    // Class and method blocks use the full type names of their data classes as the
                    // link filter, and the block-type WHERE clause still applies.
                    case BlockClass.Class:
                        blockType = ClassData.FullName;
                        break;

                    case BlockClass.Method:
                        blockType = MethodData.FullName;
                        break;

                    // Any other block class, including UNKNOWN, is rejected.
                    default: throw new ArgumentException("The value " + type.ToString() + " is not allowed", "type");
                }

                m_QueryString = s_UsingClause;
                m_QueryString += s_SelectClause;
                m_QueryString += string.Format(s_FromClause, targetType.FullName, blockType);
                m_QueryString += "WHERE " + string.Format(s_WhereClauseType, type.ToString());
                m_QueryString += s_OrderByClause;
            }

            /// <summary>
            /// Filters by both block type and language; only code block types and DB are allowed,
            /// and the language must not be NONE.
            /// </summary>
            public QueryString(IObjectTypeInfo targetType, BlockClass type, ProgrammingLanguage language)
            {
                string blockType;

                switch (type)
                {
                    case BlockClass.OB:
                    case BlockClass.FB:
                    case BlockClass.FC:
                    case BlockClass.SFB:
                    case BlockClass.SFC:
                        blockType = "CodeBlockData";
                        break;

                    case BlockClass.DB:
                        blockType = "DataBlockData";
                        break;

                    default: throw new ArgumentException("The value " + type.ToString() + " is not allowed", "type");
                }

                if (language == ProgrammingLanguage.NONE)
                {
                    throw new ArgumentException("The value " + language.ToString() + " is not allowed", "language");
                }

                // The combined WHERE clause is built from both enum names, with no ORDER BY.
                m_QueryString = s_UsingClause;
                m_QueryString += s_SelectClause;
                m_QueryString += string.Format(s_FromClause, targetType.FullName, blockType);
                m_QueryString += "WHERE " + string.Format(s_WhereClauseTypeLanguage, type.ToString(), language.ToString());
            }

            /// <summary>
            /// Filters by language alone across both code and data blocks, and is rejected for
            /// NONE.
            /// </summary>
            public QueryString(IObjectTypeInfo targetType, ProgrammingLanguage language)
            {
                if (language == ProgrammingLanguage.NONE)
                {
                    throw new ArgumentException("The value " + language.ToString() + " is not allowed", "language");
                }

                m_QueryString = s_UsingClause;
                m_QueryString += s_SelectClause;
                // Both data block classes are passed as the link filter, so code and data blocks
                // of that language are selected, without ordering.
                m_QueryString += string.Format(s_FromClause, targetType.FullName, "CodeBlockData, DataBlockData");
                m_QueryString += "WHERE " + string.Format(s_WhereClauseLanguage, language.ToString());
            }

            /// <summary>
            /// The finished query text, which also serves as the cache key in m_QueryDictionary.
            /// </summary>
            public string String
            {
                get
                {
                    return m_QueryString;
                }
            }
        }
        #endregion
    }
}
