using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.Library.Core.Interface;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.IdFactory;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DAC.Namespaces;
using Siemens.Welrator.Lang.Blocks.DACPrivate.Namespaces;
using Siemens.Welrator.Lang.Blocks.DOL.Namespaces;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOL;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.AttributeSecurity;
using Siemens.Welrator.Lang.BlockLogic.BlockConsistency;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.BlockLogic.Openness;
using Siemens.Welrator.Lang.CommandMgmt;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLPrivate;
using Siemens.Welrator.Lang.CrossReference.DOLPublic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLPublic.Workflow.Exceptions;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.Internal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.RGILib;
using Siemens.Welrator.Lang.SwTarget.DOLPublic;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.Library.SystemLibrary.DAC;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.TargetInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.WelcomeWizard;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.AttributeSecurity;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Bundles;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.ModelMgmt;
using Siemens.Welrator.PlcLanguages.OpennessDataModels;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.TargetInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System.Globalization;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.DomainServices.Online.Int.BL;
using Siemens.Automation.DomainServices.Online.Int;
using Siemens.Automation.DomainServices.OnlineService;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Hwcn.Itf.BaseInterface;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.Open.TIA;
using Siemens.Welrator.Lang.Model.OrganizationBlocks.Impl;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.ResourceHandling.DOLPublic;
using Siemens.Welrator.Lang.Toolbox.Public;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal;
using Siemens.Welrator.Lang.OpnsVirtualObjectsFrame;
using Siemens.Welrator.Lang.TypeSystem.DOLInterface.Adapters;
using Siemens.Welrator.Lang.Model.OrganizationBlocks;
using Siemens.Welrator.Lang.SharedEnum;
using Siemens.Automation.Opns.Mapper;
using Siemens.Welrator.Lang.OnlineModel.Managed.Infrastructure;
using Siemens.Welrator.Lang.ResourceHandling.TIA.Internal;
using Siemens.Welrator.Lang.Load.DOLInternal;
using Siemens.Welrator.Lang.Load.Interfaces;
using Siemens.Welrator.Lang.Load.Interfaces.Adapter;
using Siemens.Automation.ObjectFrame.GenericAttributes;
using Siemens.Welrator.Lang.Model.DagSystem.Platform;
using Siemens.Welrator.Lang.ResourceHandling.Internal;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using NotificationType = Siemens.Automation.ObjectFrame.Notification.NotificationType;
using NamespaceEntity = Siemens.Welrator.Lang.Blocks.DOL.Namespaces.NamespaceEntity;
using NamespaceDataAccess = Siemens.Welrator.Lang.Blocks.DAC.Namespaces.NamespaceDataAccess;
using NamespaceDataAccessTypeLibrary = Siemens.Welrator.Lang.Blocks.DAC.Namespaces.NamespaceDataAccessTypeLibrary;
using NamespaceNotificationStrategyDefault = Siemens.Welrator.Lang.Blocks.DOL.Namespaces.NamespaceNotificationStrategyDefault;
using NamespaceNotificationStrategyOnlineCodeBlock = Siemens.Welrator.Lang.Blocks.DOL.Namespaces.NamespaceNotificationStrategyOnlineCodeBlock;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Base class for all BlockLogic blocks (model, online and compiled)
    /// </summary>
    /// <remarks>CAUTION! All methods requiring a Target object will be called while this target is currently
    /// active and in "binding mode". Calling Target.SetWorkingContext() inside these methods is prohibited</remarks>
    abstract class BlockBase : IecplObjectBase, IBlockBaseInternal, ISupportState, IPvcContentDescriptionEx, IBusinessLogicObject, IBusinessLogicNotification, IInitializeHook, ICoreHook
    {
        private IFeedbackContext m_FeedbackContext = new IecplFeedbackContext();
        private LanguageServiceContainer m_LanguageServiceContainer;
        private IIecplPropertyContainer m_IecplPropertyContainer;
        private IPropertyAdapterDictionary m_PropertyAdapterDictionary;
        private XmlDocument m_PropertyPageDescription;
        private string m_TargetConfigTypeName;
        private IDictionary<string, object> m_CallbackProviderInstances;
        private IIdentManagerCookie m_IdentMangerCookie;
        private bool m_Disposed;
        private bool m_IsOpen;
        private short m_OpenersCount;
        private bool m_SuspendWriteNotifications;
        private EventHandler m_ForwarderObjectChangedHandler;
        private EventHandler m_ExtenderObjectChangedHandler;

        #region Construction & Destruction

        /// <summary>Base class for all BlockLogic blocks</summary>
        /// <param name="coreObject">Core object containing block data</param>
        /// <param name="blockType">Block type</param>
        /// <param name="serviceCookie">Service cookie</param>
        /// <param name="isOnlineObject">True if the BlockLogic block corresponds to an online block</param>
        protected BlockBase(ICoreObject coreObject, BlockClass blockType, int serviceCookie, bool isOnlineObject)
            : base(coreObject, blockType, serviceCookie, isOnlineObject)
        {
        }

        /// <summary>
        /// Disposes all resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Dispose may be reached more than once; the flag makes the cleanup run a single time
            // while base.Dispose is still called on every pass.
            if (!m_Disposed)
            {
                if (disposing)
                {
                    if (m_PropertyAdapterDictionary != null)
                    {
                        m_PropertyAdapterDictionary.Clear();
                        m_PropertyAdapterDictionary = null;
                    }

                    // Flush object to prevent inconsistencies between object and disk
                    CoreObject.Flush();

                    if (m_BlockChangeUpdateSubscription != null)
                    {
                        m_BlockChangeUpdateSubscription.Dispose();
                    }

                    if (m_BlockChangeReadSubscription != null)
                    {
                        m_BlockChangeReadSubscription.Dispose();
                    }

                    // Clear events. Otherwise coreEvents_ObjectDeletedEvent() will be called (and BlockDeleted()  will be fired)
                    // when CoreObject is destructed.
                    ICoreObjectEvents coreEvents = CoreObject as ICoreObjectEvents;
                    if (coreEvents != null)
                    {
                        coreEvents.ObjectDeletedEvent -= coreEvents_ObjectDeletedEvent;
                    }

                    // Dropping the cached property container forces GetLanguageService to build a
                    // new one if the block is used again.
                    ResetPropertyContainer();

                    // we have to call the ident manager dispose method to release the reference to the costore
                    DisposeBodyIdentManager(CoreObject);

                    if (CoreObject.HasBusinessLogic("BlockInterface.Factory"))
                    {
                        // We dispose the interface since it listens for notifications
                        BlockInterface.Dispose();

                        // We have to clear the business logic since the references to the interface will break the intialization detection (since
                        // login of the plc controller called when reloading the block)
                        CoreObject.ResetBusinessLogic("BlockInterface.Factory");
                    }

                    // Reset business logic object to ensure ValidatedProperties, compare infos, etc. are deleted (see TIA269095)
                    ResetBusinessLogicObject();

                    // m_LanguageServiceContainer must be destructed in Dispose(disposing) to dispose aggregated language services (see IecplObjecBase.Dispose).
                    m_LanguageServiceContainer = null;
                }

                // Do not change the continuation condition (see IecplObjectBase.Dispose)
                m_BlockChangeUpdateSubscription = null;
                m_BlockChangeReadSubscription = null;

                m_Disposed = true;
            }

            // The base class is always called, even when this class had already been disposed, so
            // its own disposal logic decides what to repeat.
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        public bool IsOpen
        {
            get { return m_IsOpen; }
        }

        internal ISubscription BlockChangeReadSubscription
        {
            get { return m_BlockChangeReadSubscription; }
            set { m_BlockChangeReadSubscription = value; }
        }
        private ISubscription m_BlockChangeReadSubscription;

        internal ISubscription BlockChangeUpdateSubscription
        {
            get { return m_BlockChangeUpdateSubscription; }
            set { m_BlockChangeUpdateSubscription = value; }
        }
        private ISubscription m_BlockChangeUpdateSubscription;

        protected ISplOnlineService OnlineService
        {
            get { return GetCommonService<ISplOnlineService>(BlockWorkingContext); }
        }

        protected VELVOTROLibraryServiceInternal PLCLibraryService
        {
            get { return GetCommonService<VELVOTROLibraryServiceInternal>(BlockWorkingContext); }
        }

        protected IIecplObjectNotificationService NotificationServiceIecplObjects
        {
            get { return GetCommonService<IIecplObjectNotificationService>(BlockWorkingContext); }
        }

        /// <summary>
        /// Some core attributes like Number or BlockType can be changed dynamically without using the commands.
        /// These attributes are transformed to ExpandoBlockAttributes. As the code blocks manage these attributes
        /// consequently, the attributes are stored in the core objects expando attribute set. Setting the expando attributes
        /// will fire the same notification as the native core attributes would do.
        /// </summary>
        protected IGenericAttributeSet CoreExpandoAttributes
        {
            get { return CoreObject.GetExpandoAttributes(); }
        }

        protected ILoadObject LoadObject
        {
            get { return CoreObject.GetAttributeSet<ILoadObject>(); }
        }

        /// <summary>
        /// Currently set feedback context. Please call IecplFeedbackContext.AttachFeedbackContext prior to using it.
        /// </summary>
        public override IFeedbackContext FeedbackContext
        {
            get
            {
                // provide public interface FeedbackContext while if FeedbackContext setter hasn't been called by an external service
                return ((IIecplFeedbackContext)m_FeedbackContext).AttachedFeedbackContext != null ?
                    m_FeedbackContext : null;
            }
            set
            {
                // this calls also fires the according property changed event via the PropertyChangedChecking PropertyHelper
                ((IIecplFeedbackContext)m_FeedbackContext).AttachedFeedbackContext = value;
            }
        }

        /// <summary>
        /// Gets or sets the IIecplFeedbackContext of this block. Never returns null.
        /// </summary>
        internal IIecplFeedbackContext IecplFeedbackContext
        {
            get { return (IIecplFeedbackContext)m_FeedbackContext; }
            private set
            {
                // TIA269624: Property editor in BRIVOBEX is not updated with the value from the new feedback context.
                // TIA99007: 'Show compile messages' displays third hit in findings list twice.

                // We keep IFeedbackContext as member any backward & forward mappings between IIecplFeedbackContext
                // and IFeedbackContext on property is a bit faster.
                m_FeedbackContext = (IFeedbackContext)value;

                // Switch to the new feedback context in any case:
                // Feedback output will be combined with the output of the attached feedback context.

                // remove any existing service first:
                LanguageServiceContainer.RemoveService(typeof(IIecplFeedbackContext));
                LanguageServiceContainer.AddService(typeof(IIecplFeedbackContext), value);
            }
        }

        /// <summary>
        /// Access to the language service container of this InternalBlockBase object.
        /// This method does not return null.
        /// </summary>
        public LanguageServiceContainer LanguageServiceContainer
        {
            // Created on first access; CreateLanguageServiceContainer returns null by default, so
            // subclasses that use language services must override it or this property stays null.
            get { return m_LanguageServiceContainer ?? (m_LanguageServiceContainer = CreateLanguageServiceContainer()); }
        }

        public void AddLanguageService<T>(T service)
        {
            // Any registered service of type T is removed first, so passing null simply
            // unregisters it.
            LanguageServiceContainer.RemoveService(typeof(T));

            if (service != null)
            {
                LanguageServiceContainer.AddService(typeof(T), service);
            }
        }

        /// <summary>
        /// Returns the property adapter dictionary of BlockBase.
        /// </summary>
        internal IPropertyAdapterDictionary PropertyAdapterDictionary
        {
            get
            {
                if (m_PropertyAdapterDictionary != null)
                {
                    // Read-only states are refreshed on every read, so callers see the current
                    // editability without a separate update call.
                    m_PropertyAdapterDictionary.UpdateReadOnlyStates();
                }

                return m_PropertyAdapterDictionary;
            }
            set { m_PropertyAdapterDictionary = value; }
        }

        /// <summary>
        /// Supplies the IIecplPropertyContainer to use. Element of lazy initialization.
        /// </summary>
        protected IIecplPropertyContainer IecplPropertyContainer
        {
            get { return GetLanguageService<IIecplPropertyContainer>(); }
        }

        public void ResetPropertyContainer()
        {
            // We need a new Instance of IIecplPropertyContainer (see TIA084275)
            m_IecplPropertyContainer = null;
        }

        #region Block Acess Properties

        /// <summary>
        /// Access to all PlcHeaderData values for the block.
        /// </summary>
        protected VelvoTroHeaderData PlcHeaderData
        {
            get { return CoreObject.GetAttributeSet<VelvoTroHeaderData>(); }
        }

        protected ICoreAttributes ICoreAttributes
        {
            get { return m_ICoreAttributes ?? (m_ICoreAttributes = CoreObject.GetCoreAttributes()); }
        }
        private ICoreAttributes m_ICoreAttributes;

        /// <summary>
        /// Returns LanguageString of block, e.g. block of BRIVOBEX type (BRIVOBEX is OrganizedBlockProgrammingLangauge of type MultiLanguageString)
        /// </summary>
        public MultiLanguageString LanguageString
        {
            get
            {
                IProgrammingLanguageService plangService = GetLanguageService<IProgrammingLanguageService>();
                return (plangService != null ? plangService.GetProgrammingLanguageString(Language, Subtype) : null)
                    ?? new MultiLanguageString("???");
            }
        }

        protected IInternalFeatureSet InternalFeatureSet
        {
            get { return PLC.GetFeatureSet<IInternalFeatureSet>(); }
        }

        /// <summary>
        /// Returns IPvcContentDescriptionFactory responsible for the UI construction of this BlockBase.
        /// </summary>
        internal virtual IPvcContentDescriptionFactory PvcContentDescriptionFactory
        {
            get
            {
                return BlockLogic.PvcContentDescriptionFactory.Instance;
            }
        }

        #endregion Block Acess Properties

        #endregion //Properties

        #region IBlockBase members

        public event FlushContents FlushContents;

        public event PropertyChanged PropertyChanged;

        public event PropertyChanging PropertyChanging;

        public event TimestampChanged InterfaceModifiedChanged;

        public event TimestampChanged CodeModifiedChanged;

        public event TimestampChanged ModifiedChanged;

        public bool ArePropertiesModifyable
        {
            get { return OnCanModifyProperties(); }
        }

        public bool IsDownloadAllowed
        {
            get { return OnCanDownload(); }
        }

        /// <summary>
        /// Returns the CompilerKind of the block
        /// </summary>
        public virtual ProgrammingLanguage Language
        {
            get
            {
                return GeneralBlockSourceData.BlockLanguage.ToBlockHandlingLanguage();
            }
            set
            {
                if (PropertyChanging != null)
                {
                    PropertyChanging("BlockLanguage");
                }

                GeneralBlockSourceData.BlockLanguage = value.ToModelLanguage();
            }
        }

        private bool OnCanDownload()
        {
            if (CanDownload != null)
            {
                var e = new CancelEventArgs(false);
                CanDownload(this, e);
                return !e.Cancel;
            }
            return true;
        }

        private bool OnCanModifyProperties()
        {
            if (CanModifyProperties != null)
            {
                var e = new CancelEventArgs(false);
                CanModifyProperties(this, e);
                return !e.Cancel;
            }
            return true;
        }

        public event CancelEventHandler CanModifyProperties;
        public event CancelEventHandler CanDownload;

        /// <summary>
        /// Returns/sets the target context  ("LadderFBD" | "STL" | "SFC" | ...)
        /// </summary>
        public string TargetContext
        {
            get { return TargetContextUtilities.TargetGroupToTargetContext(GeneralBlockSourceData.TargetGroup); }
            set { GeneralBlockSourceData.TargetGroup = TargetContextUtilities.TargetContextToTargetGroup(value); }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        bool IBlockBase.Compile()
        {
            return DoCompileImpl(false);
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        bool IBlockBase.CompileMake()
        {
            return DoCompileImpl(true);
        }

        private bool DoCompileImpl(bool isMakeCompile)
        {
            // Online blocks represent controller contents, so compiling them is rejected before
            // any feedback context is touched.
            if (IsOnlineObject)
            {
                throw new NotSupportedException("Compile is not supported for online blocks: " + this);
            }

            return Compile(null, isMakeCompile);
        }

        protected override bool Compile(IFeedbackContext feedbackContextForCompileErrors, bool updateDependencies)
        {
            // backup current setting ...
            IFeedbackContext prevFeedbackContext = IecplFeedbackContext.AttachedFeedbackContext;
            if (feedbackContextForCompileErrors != null)
            {
                IecplFeedbackContext.AttachedFeedbackContext = feedbackContextForCompileErrors;
            }
            // ... and switch to the new one temporarily
            bool ret = ((IBlockCompileSupportCompile)PLC.Services.Get<IBlockCompileSupport>()).CompileMakeBlock((IBlock)this, updateDependencies);
            // restore indirecetly as well:
            IecplFeedbackContext.AttachedFeedbackContext = prevFeedbackContext;

            return ret;
        }

        public virtual event BlockDeleted BlockDeleted
        {
            add { m_BlockDeletedHandler = (BlockDeleted)Delegate.Combine(m_BlockDeletedHandler, value); }
            remove { m_BlockDeletedHandler = (BlockDeleted)Delegate.Remove(m_BlockDeletedHandler, value); }
        }
        private BlockDeleted m_BlockDeletedHandler;

        /// <summary>
        /// Forwards the deletion of the core object as BlockDeleted event.
        /// </summary>
        private void coreEvents_ObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            FireBlockDeletedEvent();
        }

        protected void SubscribeCoreObjectEvents()
        {
            ICoreObjectEvents coreEvents = CoreObject as ICoreObjectEvents;
            if (coreEvents != null)
            {
                coreEvents.ObjectDeletedEvent += coreEvents_ObjectDeletedEvent;
            }
        }

        /// <summary>
        /// Open the underlyinig storage. In case of a DatabBase or a BrivobexBlock class this means to start serialisation using the current
        /// target context. In case of instructions, functions or organisation blocks, it means that the underlying block container is opened.
        /// </summary>
        public void Open()
        {
            // Open on a disposed block does nothing and does not count as an opener, so a later
            // Close finds the count at zero and does nothing either.
            if (m_Disposed)
            {
                return;
            }

            // The first Open runs DoOpen; every Open, including repeated ones on an already open
            // block, raises the opener count, so each Open must be paired with one Close before
            // DoClose runs.
            if (!m_IsOpen)
            {
                // m_IsOpen is set after DoOpen, so if DoOpen throws the block stays closed and the
                // next Open retries it, but the opener count is not raised for the failed call.
                DoOpen();
                m_IsOpen = true;
            }

            // networkTargetObject.Open() may call Serialize() multiple times.
            ++m_OpenersCount;
        }

        /// <summary>
        /// Lets subclasses opening the underlying storage
        /// </summary>
        protected virtual void DoOpen()
        {
            RegisterIdentManager();

            SubscribeBlockChangeReadNotification();

            SubscribeBlockChangeUpdateNotification();

            SubscribeCoreObjectEvents();
        }

        /// <summary>
        /// Cross check given block against currently selected target
        /// </summary>
        /// <returns>Null if the block can be edited on the selected target, otherwise a message</returns>
        public virtual IMessageCell CanOpen(bool readOnly)
        {
            return null;
        }

        /// <summary>
        /// Closes the underlying storage. In case of a DatabBase or a BrivobexBlock class this means to stop serialisation.
        /// In case of instructions, functions or organisation blocks, it means that the underlying block container is closed.
        /// </summary>
        public void Close()
        {
            // A Close without a matching Open leaves the count at zero and never calls DoClose
            // twice; the count is a short, so more than 32767 open calls without Close would
            // overflow it.
            if (m_OpenersCount > 0)
            {
                m_OpenersCount--;

                // Only the last Close releases the ident manager and the subscriptions; m_IsOpen
                // is cleared after DoClose so IsOpen stays true while subclasses tear down.
                if (m_OpenersCount == 0)
                {
                    DoClose();
                    m_IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Lets subclasses close the underlying storage
        /// </summary>
        protected virtual void DoClose()
        {
            // UnregisterIdentManager dereferences the cookie without a null check, so DoClose must
            // only run after DoOpen has registered the ident manager.
            UnregisterIdentManager();

            UnsubscribeBlockChangeReadNotification();

            UnsubscribeBlockChangeUpdateNotification();

            UnsubscribeCoreObjectEvents();
        }

        protected void UnsubscribeCoreObjectEvents()
        {
            ICoreObjectEvents coreEvents = CoreObject as ICoreObjectEvents;
            if (coreEvents != null)
            {
                coreEvents.ObjectDeletedEvent -= coreEvents_ObjectDeletedEvent;
            }
        }

        protected void SubscribeBlockChangeReadNotification()
        {
            IIecplObjectNotificationService notificationServiceIecplObjects = NotificationServiceIecplObjects;
            INotificationDescriptor descriptorRead = notificationServiceIecplObjects.Create(NotificationType.Read)
                .AddProperty(IecplProperty.Title)
                .AddProperty(IecplProperty.Comment);

            BlockChangeReadSubscription = notificationServiceIecplObjects.SubscribeForObject(this, descriptorRead, OnBlockChangedRead);
        }

        internal virtual void SubscribeBlockChangeUpdateNotification()
        {
            IIecplObjectNotificationService NotificationServiceIecplObjects = this.NotificationServiceIecplObjects;
            INotificationDescriptor descriptorUpdate = NotificationServiceIecplObjects.Create(NotificationType.BusinessLogic) // Owner of source data
                .AddProperty(IecplProperty.Expando);

            BlockChangeUpdateSubscription = NotificationServiceIecplObjects.SubscribeForObject(this, descriptorUpdate, OnBlockChangedUpdateBL);
        }

        protected void UnsubscribeBlockChangeReadNotification()
        {
            // has been unsubscribed if set to null
            if (BlockChangeReadSubscription != null)
            {
                // unsubscribe the connection change notification
                BlockChangeReadSubscription.Dispose();
                BlockChangeReadSubscription = null;
            }
        }

        protected void UnsubscribeBlockChangeUpdateNotification()
        {
            // has been unsubscribed if set to null
            if (BlockChangeUpdateSubscription != null)
            {
                // unsubscribe the connection change notification
                BlockChangeUpdateSubscription.Dispose();
                BlockChangeUpdateSubscription = null;
            }
        }

        public override void SetEntityName(string name)
        {
            var namespaceEntity = GetService(typeof(INamespaceEntity)) as INamespaceEntity;
            if (namespaceEntity == null)
            {
                throw new BlockLogicException("Could not retrieve INamespaceEntity implementation for block");
            }
            namespaceEntity.SetEntityName(name);
        }

        /// <summary>
        /// Sets the number of the block.
        /// </summary>
        /// <param name="value">new number</param>
        protected void SetNumberByProperty(object value)
        {
            // Minus one marks "no value"; values that are neither int nor string leave the number
            // unchanged, and a non-numeric string makes int.Parse throw.
            int number = -1;
            if (value is int)
            {
                number = (int)value;
            }
            else if (value is string)
            {
                number = int.Parse((string)value);
            }

            if (number != -1)
            {
                SetNumber(number);
            }
        }

        /// <summary>
        /// Sets the number of the block.
        /// </summary>
        /// <param name="number">new number</param>
        public override void SetNumber(int number)
        {
            // Block numbers must fit in an unsigned 16-bit value, 0 to 65535, since the classic
            // runtime id packs the number into a UInt16.
            if ((number < 0) || (number > 65535))
            {
                throw new ArgumentOutOfRangeException("number", number, "0..65535");
            }

            int oldNumber = Number;

            // Setting the same number is a no-op, so no compile information is touched and no
            // notification is raised.
            if (oldNumber != number)
            {
                ChangeNumber(number, oldNumber);
            }
        }

        /// <summary>
        /// Changes the number of this block and marks its consistency as inconsistent.
        /// </summary>
        /// <param name="newNumber"> Change to this number.</param>
        /// <param name="oldNumber">Change from this number.</param>
        protected virtual void ChangeNumber(int newNumber, int oldNumber)
        {
            Number = newNumber;

            // The old number is recorded for the compile bookkeeping after the new number has been
            // stored.
            this.GetLanguageService<IUpdateCompileInformation>().SetBlockNumberAtLastCompileTime(oldNumber);

            // The block cache notification for model blocks is triggered by number and num range source change. Due to this OBs are 
            // not displayed after renumbering in overview if the number range source is changed at the same time (TIA73602).
            if (CoreObject.IsTypeOf(OnlineCodeBlockData.FullName))
            {
                FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "AbsoluteName");
            }
        }

        /// <summary>
        /// Get block attribute as out parameter. This method always returns immediately without performing any actions because
        /// this method is also used to populate the the stream on OB save.
        /// </summary>
        /// <param name="attribute"> Attribute.</param>
        /// <returns>Attribute value.</returns>
        public bool GetBlockAttribute(BlockAttribute attribute)
        {
            return GetBlockAttribute(attribute, false);
        }

        /// <summary>
        /// Get block attribute as out parameter with default value. The default value should be passed to this method in a most cases because
        /// this method can be also called before the block code is loaded into the core object after opening.
        /// </summary>
        /// <param name="attribute">Attribute.</param>
        /// <param name="defaultValue">default value of the attribute.</param>
        /// <returns>Attribute value.</returns>
        public virtual bool GetBlockAttribute(BlockAttribute attribute, bool defaultValue)
        {
            // OnlySymbolicAccess lives in the general source data, not in the expando set, so it
            // is read and written there.
            if (BlockAttribute.OnlySymbolicAccess == attribute)
            {
                return GeneralBlockSourceData.OnlySymbolicAccess;
            }

            object attributeValue = ExpandoInformation.GetAttribute(attribute.AsString());

            // A missing expando value yields the caller's default; a stored value that is not a
            // bool makes the cast throw.
            if (attributeValue != null)
            {
                return (bool)attributeValue;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Set block attribute.
        /// </summary>
        /// <param name="attribute">Attribute.</param>
        /// <param name="newValue">Value.</param>
        public virtual void SetBlockAttribute(BlockAttribute attribute, bool newValue)
        {
            if (BlockAttribute.OnlySymbolicAccess == attribute)
            {
                GeneralBlockSourceData.OnlySymbolicAccess = newValue;
            }
            else
            {
                ExpandoInformation.SetAttribute(attribute.AsString(), newValue);
            }
        }

        public Type GetExpandoBlockAttributeType(string expandoAttribute)
        {
            return ExpandoInformation.GetAttributeType(expandoAttribute);
        }

        /// <summary>
        /// Sets a custom extension for a block.
        /// </summary>
        /// <param name="expandoAttribute">Name of the expando-attribute.</param>
        /// <param name="newValue">Property of the expando-attribute.</param>
        /// <returns>True if success, otherwise false.</returns>
        public override bool SetExpandoBlockAttribute(string expandoAttribute, object newValue)
        {
            // Unknown attributes are created with the runtime type of the first non-null value;
            // setting null on an unknown name creates nothing and the result depends on
            // SetAttribute.
            if (!ExpandoInformation.HasAttribute(expandoAttribute) && (newValue != null))
            {
                ExpandoInformation.AddAttribute(expandoAttribute, newValue.GetType(), null);
            }

            // Try to set value.
            bool stored = ExpandoInformation.SetAttribute(expandoAttribute, newValue);

            // This attribute feeds the event fingerprint, so a stored change invalidates it for
            // the next compare.
            if (stored && (expandoAttribute == "SyncCycleObApplCycle"))
            {
                CoreObject.InvalidateFingerprint(new FingerprintId("Event"));
            }

            return stored;
        }

        public void SetCoreExpandoBlockAttribute(string coreExpandoAttribute, object newValue)
        {
            // An empty name is rejected with ArgumentNullException as well as a null one.
            if (string.IsNullOrEmpty(coreExpandoAttribute))
            {
                throw new ArgumentNullException("coreExpandoAttribute");
            }
            CoreExpandoAttributes.SetAttribute(coreExpandoAttribute, newValue);
        }
        #endregion

        #region IBlockBaseInternal members

        IBlockBase IBlockBase.GetOnlineBlock()
        {
            IBlockBase onlineBlock = null;

            // Retrieve the online block ICoreObject representation for this block
            ICoreObject onlineBlockObject = OnlineService.FindOnlineTarget(CoreObject);

            if (onlineBlockObject != null)
            {
                // An online block is its own online counterpart; for an offline block the online
                // service maps it to the block object on the device.
                if (CoreObject.IsTypeOf(OnlineObjectData.FullName))
                {
                    onlineBlock = this;
                }
                else
                {
                    ICoreObject blockObject = onlineBlockObject.GetCommonService<IOnlineBlockService>().GetBlockObject(onlineBlockObject, CoreObject);

                    onlineBlock = (blockObject != null ? IecplUtilities.GetIECPLObject(blockObject) : null) as IBlock;
                }
            }

            return onlineBlock;
        }

        public IBlockBase GetOfflineBlock()
        {
            if (OnlineService != null)
            {
                // ask for the offline block of this online block
                if (CoreObject.GetObjectType().IsTypeOf(OnlineObjectData.FullName))
                {
                    ICoreObject offlineBlockObject = OnlineService.FindOfflineObject(CoreObject);

                    if (offlineBlockObject != null)
                    {
                        return IecplUtilities.GetIECPLObject(offlineBlockObject) as IBlock;
                    }
                }
                else
                {
                    // Means that this is already an offline block
                    return this;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the feedback context temporarily by the new one and restores the previous one upon invoking Dispose on the object returned.
        /// </summary>
        IDisposable IBlockBaseInternal.ReplaceFeedbackContext(IIecplFeedbackContext context)
        {
            var prev = IecplFeedbackContext;
            IecplFeedbackContext = context;
            // Disposing the returned object restores the previous wrapper; nested replacements
            // must be disposed in reverse order or an outer context is restored too early.
            return OnDispose.Invoke(() => IecplFeedbackContext = prev);
        }

        protected override bool ValidateOnCompile(IFeedbackContext feedback, bool plusCodeBlockReduced)
        {
            bool valid = base.ValidateOnCompile(feedback, plusCodeBlockReduced);

            // The header check runs when the base check passed, or when feedback is given so all
            // errors are reported; a failing base result is never turned back to true.
            if (valid || (feedback != null))
            {
                valid &= Header.ValidateOnCompile(feedback);
            }

            return valid;
        }

        #endregion

        #region IPvcContentDescriptionEx Members

        XmlNode IPvcContentDescriptionEx.XmlNode
        {
            get
            {
                if (CoreObject == null)
                {
                    m_PropertyPageDescription = null;
                }
                else
                {

                    // The cached property page is dropped when the controller's config type
                    // changes, so a page built for one device type is not shown for another. An
                    // empty remembered name disables this check.
                    if (!String.IsNullOrEmpty(m_TargetConfigTypeName) &&
                        ControllerTarget != null &&
                        PLC.VersionInfo != null &&
                        ((VelvoTroVersionInfoAllPlcs)PLC.VersionInfo).ConfigTypeName != m_TargetConfigTypeName)
                    {
                        m_TargetConfigTypeName = ((VelvoTroVersionInfoAllPlcs)PLC.VersionInfo).ConfigTypeName;
                        m_PropertyPageDescription = null;
                    }

                    // DoBlockPreparationForPvc runs only when the XML is rebuilt, not on every
                    // read.
                    if (m_PropertyPageDescription == null)
                    {
                        DoBlockPreparationForPvc();

                        m_PropertyPageDescription = PvcContentDescriptionFactory.GetPvcXmlDescription(this);
                    }
                }

                return m_PropertyPageDescription;
            }
        }

        IReadOnlyDictionary<string, object> IPvcContentDescriptionEx.CreateTargetObjects(IWorkingContext uiWorkingContext, PropertyPageConfiguration propertyPageConfiguration)
        {
            PvcContentDescriptionFactory.GetPvcCallbackHandler(this, uiWorkingContext, ref m_CallbackProviderInstances, propertyPageConfiguration.ShowReadOnly);
            // The factory fills the callback dictionary by reference; when it leaves it null an
            // empty read-only dictionary is returned instead of null.
            if (m_CallbackProviderInstances == null)
            {
                return new ReadOnlyDictionary<string, object>(new Dictionary<string, object>());
            }

            return m_CallbackProviderInstances as IReadOnlyDictionary<string, object>
                    ?? new ReadOnlyDictionary<string, object>(m_CallbackProviderInstances);
        }

        #endregion

        /// <summary>
        /// Reset the xml-description from which the PvcContentDescription is created. This invalidates the cached nodes in the xml-description
        /// and forces the xml-description to recalculate when PvcContentDescription is accessed.
        /// </summary>
        void IBlockBaseInternal.ResetPropertyPageDescription()
        {
            // Clearing both caches makes the next access rebuild the XML and the callback objects
            // together so they match.
            m_PropertyPageDescription = null;
            m_CallbackProviderInstances = null;
        }

        /// <summary>
        /// Update the target config type guid
        /// </summary>
        protected void UpdateTargetConfigTypeName()
        {
            if (PLC.VersionInfo != null)
            {
                m_TargetConfigTypeName = ((VelvoTroVersionInfoAllPlcs)PLC.VersionInfo).ConfigTypeName;
            }
        }

        public override object GetLanguageService(string serviceName)
        {
            // The feedback context, upgrade, attribute, online, compiler and property services are
            // resolved here before the base class and the container are asked, so they override
            // any registration there.
            if (serviceName == typeof(IIecplFeedbackContext).FullName)
            {
                return m_FeedbackContext;
            }
            else if (serviceName == typeof(IOnlineCommandInvoke).FullName && CoreObject.IsTypeOf(OnlineObjectData.FullName))
            {
                return BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
            }
            else if (serviceName == typeof(IBlockUpgradeService).FullName)
            {
                return this;
            }
            else if (serviceName == typeof(IUserAttributeService).FullName)
            {
                return new BlockAttributeService(CoreObject);
            }
            else if (serviceName == typeof(IOnlineBlockService).FullName)
            {
                IWorkingContext workingContext;
                if (CoreObject.IsTypeOf(OnlineObjectData.FullName))
                {
                    workingContext = CoreObject.GetWorkingContext();
                }
                else
                {
                    // With no online target for an offline block there is no working context to
                    // load the online block service from, so null is returned.
                    ICoreObject onlineTarget = OnlineService.FindOnlineTarget(CoreObject);
                    if (onlineTarget == null)
                    {
                        return null;
                    }
                    workingContext = onlineTarget.GetWorkingContext();
                }

                return workingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");

            }
            else if (serviceName == typeof(IIECPLBlockCompiler).FullName)
            {
                string typeName = GetCommonService<ICompilerDescriptionService>(BlockWorkingContext).GetBlockCompiler(this);
                // An empty compiler name yields null rather than a failed DLC load.
                return string.IsNullOrEmpty(typeName) ? null : DlcLocater.TryLoadDlc<IIECPLBlockCompiler>(typeName);
            }
            else if (serviceName == typeof(ICompilerDescriptionService).FullName || serviceName == typeof(IProgrammingLanguageService).FullName)
            {
                return GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);
            }
            else if (serviceName == typeof(IIecplPropertyContainer).FullName)
            {
                // First create the attribute dictionary as the providers may need them when providing their containers.To avoid 
                // possible Property-overloading we ask the providers after the dictionary's creation.
                // An inconsistent call of GetLanguageService() could reset existing properties in 'IecplPropertyContainer'.
                if (m_IecplPropertyContainer != null)
                {
                    return m_IecplPropertyContainer;
                }

                InitializePropertyAdapterDictionaryIfRequired();

                // The adapter dictionary is stored first so the provider receives it as the base
                // container and may wrap or replace it.
                m_IecplPropertyContainer = PropertyAdapterDictionary;

                // Ask for the language service, that knows all properties a block offers through the IIecplPropertyContainerProvider interface.
                bool isCachable;
                string serviceId =
                    GetCommonService<ICompilerDescriptionService>(BlockWorkingContext)
                        .GetLanguageServiceId(this, "Siemens.Simatic.PlcLanguages.BlockLogic.IIECPLPropertyContainerProvider", out isCachable);
                if (!string.IsNullOrEmpty(serviceId))
                {
                    var iecplPropertyContainerProvider = BlockWorkingContext.DlcManager.Load(serviceId) as IIECPLPropertyContainerProvider;

                    // A provider that cannot be loaded is an error only when its DLC could run in
                    // this working context; otherwise the plain dictionary is used.
                    if (iecplPropertyContainerProvider == null)
                    {
                        if (CompilerDescriptionService.DlcCanRunInWorkingContextEnvironment(serviceId, BlockWorkingContext))
                        {
                            throw new BlockLogicException("The dlc with service id " + serviceId + " could not be loaded");
                        }
                        return m_IecplPropertyContainer;
                    }

                    IIecplPropertyContainer replacementPropertyContainer
                        = iecplPropertyContainerProvider.GetPropertyContainer(this, m_IecplPropertyContainer);

                    // A null replacement keeps the dictionary as the container.
                    if (replacementPropertyContainer != null)
                    {
                        m_IecplPropertyContainer = replacementPropertyContainer;
                    }
                }

                return m_IecplPropertyContainer;
            }
            else if (serviceName == typeof(IPropertyAdapterDictionary).FullName)
            {
                return PropertyAdapterDictionary;
            }
            else if (serviceName == typeof(ITypeConverter).FullName)
            {
                return PLC.GetTypeConverter();
            }

            var languageService = base.GetLanguageService(serviceName);
            if (languageService != null)
            {
                return languageService;
            }

            languageService = LanguageServiceContainer.GetLanguageService(serviceName);
            bool isSyntaxCheck = languageService is ISyntaxCheck;
            // Syntax checks are looked up again even when cached, because a new instance may be
            // needed for this block.
            if (languageService == null || isSyntaxCheck)
            {
                bool isCachable;
                string serviceId = GetCommonService<ICompilerDescriptionService>(BlockWorkingContext).GetLanguageServiceId(this, serviceName, out isCachable);
                if (!string.IsNullOrEmpty(serviceId))
                {
                    if (isSyntaxCheck)
                    {
                        var metaInfo = BlockWorkingContext.DlcManager.GetMetaInfo(serviceId);

                        // We know that we need a new instance at this point, but we do not want to have more than one syntaxCheck object. 
                        // This was an optimization after the introduction of the text editor in TIA06
                        if (metaInfo != null && isCachable &&
                            (languageService.GetType().FullName == metaInfo.ClassName))
                        {
                            return languageService;
                        }
                    }

                    languageService = BlockWorkingContext.DlcManager.Load(serviceId);
                    if (languageService != null)
                    {
                        var syntaxCheck = languageService as ISyntaxCheck;
                        if (syntaxCheck != null)
                        {
                            // A freshly loaded syntax check is bound to this block's ident manager
                            // and current feedback context before use.
                            syntaxCheck.IdentManager = (IIdentManagerExternal)IdentManager;
                            syntaxCheck.FeedbackContext = FeedbackContext;
                        }

                        if (isCachable)
                        {
                            // A cached syntax check must be removed before the new one is added
                            // under the same name.
                            if (isSyntaxCheck)
                            {
                                LanguageServiceContainer.RemoveService(serviceName);
                            }
                            LanguageServiceContainer.AddService(serviceName, languageService);
                        }
                    }
                    else
                    {
                        // A failed load only throws when the DLC is meant to run in this
                        // environment; otherwise null is returned.
                        if (CompilerDescriptionService.DlcCanRunInWorkingContextEnvironment(serviceId, BlockWorkingContext))
                        {
                            throw new BlockLogicException("Couldn't load DLC with service id " + serviceId);
                        }
                    }
                }
                else
                {
                    // TIA167329: AutomationPlatform didn't deliver an DLC and
                    // caused a null pointer exception.
                    // In case we loaded a dlc and into the LanguageServiceContainer, it's a typed object with
                    // so we have to set the property anyhow.
                    if (isSyntaxCheck)
                    {
                        // A cached syntax check is resynchronised with the current feedback
                        // context, which may have changed since it was cached.
                        if (FeedbackContext == null || ((ISyntaxCheck)languageService).FeedbackContext != FeedbackContext)
                        {
                            ((ISyntaxCheck)languageService).FeedbackContext = FeedbackContext;
                        }
                    }

                    // This factory has no service id for the block, so it is loaded directly by
                    // type name.
                    if (serviceName == "IBlockAdaptionServiceFactory")
                    {
                        // TIA542075: Improve performance in Make 'Copy modified blocks only'
                        languageService = this.BlockWorkingContext.DlcManager.Load(typeof(IBlockAdaptionServiceFactory).FullName);
                    }
                }

            }

            return languageService;
        }

        public override Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 RId
        {
            get
            {
                // Non-classic controllers get their runtime id from the rid service; classic ones
                // build it from a per-block-class value plus the block number.
                if (ControllerTarget != null && !PLC.IsClassicPLC)
                {
                    var blockLogicRidService = new RidServiceFactory().GetRidService(FeatureSetProvider);

                    return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((uint)blockLogicRidService.GetBlockRid(CoreObject));
                }
                else
                {
                    // Block classes not listed get an empty runtime id.
                    switch (Blocktype)
                    {
                        case BlockClass.OB:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)35378, (UInt16)Number);

                        case BlockClass.SFC:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)35346, (UInt16)Number);

                        case BlockClass.SFB:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)35347, (UInt16)Number);

                        case BlockClass.FB:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)35323, (UInt16)Number);

                        case BlockClass.DB:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)2554, (UInt16)Number);

                        case BlockClass.SDB:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)2557, (UInt16)Number);

                        case BlockClass.SFBI:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)2559, (UInt16)Number);

                        case BlockClass.FBI:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)2558, (UInt16)Number);

                        case BlockClass.SDBA:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((UInt16)35342, (UInt16)Number);

                        default:
                            return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2();
                    }
                }

            }
        }

        /// <summary>
        /// Returns the service of the given type. 
        /// Well known services are Siemens.Simatic.Lang.Blocks.DOLExternal.IBlockBuild, 
        /// Siemens.Simatic.Lang.Platform.DOLExternal.Namespaces.INamespaceEntity.
        /// </summary>
        /// <returns>Returns the service of the given type.</returns>
        protected override object GetService(Type serviceType)
        {
            // Do not remove or change this hook unless 
            // really required! Used by PLC var adapter, 
            // TIA33928
            if (serviceType == typeof(INamespaceEntity))
            {
                // No namespace entity is created for references or deleted or deleting objects, so
                // callers must handle null.
                if (CoreObject == null || CoreObject.IsTRef || CoreObject.IsDeleted || CoreObject.IsDeleting)
                {
                    // TIA268264: Do not create objects for already deleted  objects
                    // which leads to a memory leak.
                    return null;
                }

               // Type libraries use their own data access; all other environments use the standard
               // one.
               INamespaceDataAccess dataAccess = this.PLC.Environment == TargetEnvironment.TypeLibrary
                                                    ? new NamespaceDataAccessTypeLibrary(CoreObject)
                                                    : (INamespaceDataAccess) new NamespaceDataAccess(CoreObject);

                // Online code blocks notify through the block itself; all other blocks notify
                // through the transaction manager.
                INamespaceNotificationStrategy notifyStrategy = !CoreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.OnlineCodeBlockData.FullName)
                                    ? new NamespaceNotificationStrategyDefault(this.SplTransactionManager)
                                    : (INamespaceNotificationStrategy)new NamespaceNotificationStrategyOnlineCodeBlock(this as IBlockInternal);

                return new NamespaceEntity(this, dataAccess, notifyStrategy);
            }
            else if (serviceType == typeof(IUniquenessValidator))
            {
                var nameService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<Automation.ObjectFrame.NameService.INameService>(BlockWorkingContext);
                // Without a name service no validator is made and the request falls through to the
                // base class.
                if (nameService != null)
                {
                    return new BlockUniquenessValidator(this, nameService);
                }
            }

            var service = base.GetService(serviceType);

            return service;
        }

        public override void Invalidate()
        {
            // CAUTION: Keep in mind that the SplCompiler must not invalidate any blocks.
            // Otherwise we would end up in endless recursions when binding the compiler
            // (TIA574548). Not relevant for model blocks.

            base.Invalidate();

            // Subscribers are told after the base invalidation so they read the recalculated
            // support state.
            if (SupportStateChanged != null)
            {
                SupportStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Specifies if and what action is prohibited by the target state of the block by setting bit values of <see cref="ProhibitedActions"/>.
        /// The intention of this function is only to trigger the setting of read only properties knowing the underlying target (e. g. CPU 200 Classic
        /// or CPU 1200 or CPU 1500 Sl).
        /// Specific reasons (like defined support not allowed after upload) and combinations of flags are not explicitly handled.
        /// </summary>
        /// <remarks>Protected, VirtualMembers should check their base function first.</remarks>
        protected override ProhibitedActions UpdateSupportState(out IMessageCell message)
        {
            ProhibitedActions prohibitedActions = base.UpdateSupportState(out message);

            // A restriction found by the base class wins; its message text is copied into the
            // detailed support information.
            if (prohibitedActions != ProhibitedActions.None)
            {
                DetailedSupportInformation = message?.ToString();

                return prohibitedActions;
            }

            IFeedbackService feedbackManager = PLC.Services.Feedback;
            bool isArrayDB = false;
            bool isIDB = false;

            if (this is IDataBlock)
            {
                DatablockTypeStructure dataBlockType = ((IDataBlock)this).DatablockType;

                isArrayDB = dataBlockType.Type == DatablockType.Array;
                isIDB = dataBlockType.Type == DatablockType.IDB;
            }

            // The cast assumes the attribute always holds a bool; InitExpandInformation adds it as
            // a bool attribute.
            bool notSupportedAfterUpload = (bool)GetExpandoBlockAttribute("NotSupportedAfterUpload");

            // Case: The block must not be supported after upload. Except for IDBs and array DBs
            // which are supported without this restriction.
            if (notSupportedAfterUpload && !isArrayDB && !isIDB)
            {
                prohibitedActions = ProhibitedActions.DownloadInModifiedStateAction;

                ProgrammingLanguage language = Language;
                if (language == ProgrammingLanguage.BRIVOBEXKnowHow || language == ProgrammingLanguage.GRAPHKnowHow)
                {
                    // GRAPH know-how blocks may also not be saved; BRIVOBEX know-how blocks may still
                    // be saved.
                    if (language == ProgrammingLanguage.GRAPHKnowHow)
                    {
                        prohibitedActions |= ProhibitedActions.SaveAction;
                    }

                    // Display specific message in case of source blocks
                    var p = new MessageCellParameters(null, new object[] { LanguageString });
                    message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", "BL_UPLOADED_BLOCK_NOT_SUPPORTED", CreateUnsupportedTitle(), p);
                }
                else
                {
                    message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", "BL_NO_EDIT_INVALID_CALLS", CreateUnsupportedTitle(), null);
                }

                DetailedSupportInformation =  "check not supported after upload - the block is marked as NotSupportedAfterUpload";

                return prohibitedActions;
            }

            if (GetCommonService<IClassifier>(BlockWorkingContext).HasDomainProperty(CoreObject, "PlcSupported") == ClassifierResult.False)
            {
                // block is not supported on plc because it has the FAILSAFE_PLC_UNSUPPORTED or FAILSAFE_FP200_F1_UNSUPPORTED marker
                // Ask property adapter if the reason for this decision has already been calculated.
                IPropertyAdapter isBlockUnsupportedPropertyAdapter =
                    CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.IsBlockUnsupportedReason");
                // A reason already computed by the property adapter is reused; otherwise a generic
                // message is built.
                message = isBlockUnsupportedPropertyAdapter != null ? isBlockUnsupportedPropertyAdapter.PropertyValue as IMessageCell : null;
                if (message == null)
                {
                    var p = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), Name);
                    message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", "BL_OBJECT_NOT_SUPPORTED_IN_PLC", CreateUnsupportedTitle(), p);
                }

                DetailedSupportInformation =  "check failsafe property - the block is not supported on the current target";

                return ProhibitedActions.DownloadInModifiedStateAction;
            }

            // Case Organization Blocks
            if ((this is ICodeBlock) && CoreAttributes.Protection == ProtectionMode.CopyProtected)
            {
                // TIA269861: Error on Compile/Translate (IxsaLor Design) if coded Failsafe blocks are copied from S7-1500 CPU to S7-1200 CPU.
                // OBs are device type dependant code blocks.

                string targetFamily = ((VelvoTroVersionInfoAllPlcs)PLC.VersionInfo)?.PlcScopeAsString;
                string extTargetFamilyOfBlock = GetExpandoBlockAttribute("TargetFamily")?.ToString();

                // accept empty target family as performance improvement for migrated projects.
                if (!String.IsNullOrEmpty(extTargetFamilyOfBlock) && !String.IsNullOrEmpty(targetFamily) && !extTargetFamilyOfBlock.Contains(targetFamily))
                {
                    // Coded failsafe blocks moved between plus controller families are exempt from
                    // the family mismatch.
                    if (!IsCodedPlusFailsafeBlockOnPlusCpu(extTargetFamilyOfBlock))
                    {
                        var p = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), extTargetFamilyOfBlock, IecplUtilities.GetAbsoluteName(this), targetFamily);
                        message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", "BL_OBJECT_NOT_SUPPORTED_DIFFPLC", CreateUnsupportedTitle(), p);

                        DetailedSupportInformation =  "check target family of system blocks - the block is not supported on the current target";

                        return ProhibitedActions.DisplayOnlyMode;
                    }
                }
            }

            // Class blocks need an object-oriented feature level above none.
            if ((this is IClassBlock) && (InternalFeatureSet.OOPLevel() == OOPFeatureLevel.None))
            {
                // S7-200 targets do not support classes.
                var p = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null));
                message = feedbackManager.CreateMessageCell("FeedbackBlocklogic",
                    "BL_CLASS_NOT_SUPPORTED_DIFFPLC",
                    CreateUnsupportedTitle(), p);

                DetailedSupportInformation =  "check class - classes are not supported on the current target";

                return ProhibitedActions.DisplayOnlyMode;
            }

            // Case: The target state does not match the target group
            if (IsOnlineObject || (ControllerTarget == null))
            {
                // Ignore online objects since we allow navigations to objects
                // targeted for other plc/target families.
            }
            else if (Blocktype != BlockClass.OB)
            {
                // !IsOnlineObject && PLC != null
                TargetGroup targetGroup = GeneralBlockSourceData.TargetGroup;
                TargetGroup globalTargetGroup = PLC.IsClassicPLC ? TargetGroup.Classic : TargetGroup.Plus;

                // Ignore AUTODETECT_TARGET since this applies for language blocks only.
                if ((targetGroup != TargetGroup.Undefined) && (targetGroup != globalTargetGroup))
                {
                    var p = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), Name);

                    message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", "BL_OBJECT_NOT_SUPPORTED_IN_PLC", CreateUnsupportedTitle(), p);

                    DetailedSupportInformation =  "check Classic/Plus target group - the block has " + targetGroup.ToString() + " as TargetGroup";

                    return ProhibitedActions.DisplayOnlyMode;
                }
            }
            else
            {
                string feedbackId = string.Empty;

                // S7 code blocks and by converting coming from MC7 or S7-1200
                // have a TargetFamily attribute and we can check for the 
                // current ControllerTargetFamily.
                string extTargetFamilyOfBlock = (string)GetExpandoBlockAttribute("TargetFamily");
                string controllerTargetFamily = ControllerTargetFamily;
                string objectName = IecplUtilities.GetAbsoluteName(this);
                MessageCellParameters messageParams = null;

                string subtypeOfBlock = Subtype;
                if (PLC.IsClassicPLC)
                {
                    if (subtypeOfBlock.EndsWith("OB"))
                    {
                        // OB1 is always OK
                        if (Number == 1)
                        {
                            // OK
                        }
                        else 
                        {
                            // Check for OB1 source files in lib with F-MONITOR event specified
                            bool isSupported = PLC.MDD.EditAttributes.IsSupported(BlockClass.OB, Number);
                            if(!isSupported)
                            {
                                if ((extTargetFamilyOfBlock != null) && (extTargetFamilyOfBlock != controllerTargetFamily))
                                {
                                    // OBs of an other CPU family are not supported
                                    messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), extTargetFamilyOfBlock, objectName, controllerTargetFamily);
                                    feedbackId = "BL_OBJECT_NOT_SUPPORTED_DIFFPLC";
                                }
                                else
                                {
                                    // OBs with F-MONITOR events are not supported on current CPU
                                    messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), objectName);
                                    feedbackId = "BL_OBJECT_NOT_SUPPORTED_IN_PLC";
                                }
                            }
                        }
                    }
                    else
                    {
                        // On classic controllers a block whose subtype does not end in OB is
                        // either from another family or is reported as a plus OB.
                        if (((extTargetFamilyOfBlock != null) && (extTargetFamilyOfBlock != controllerTargetFamily)) || (subtypeOfBlock != "OB"))
                        {
                            // OBs of an other CPU family are not supported
                            messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), extTargetFamilyOfBlock, objectName, controllerTargetFamily);
                            feedbackId = "BL_OBJECT_NOT_SUPPORTED_DIFFPLC";
                        }
                        else
                        {
                            // Plus OBs are not supported on classic targets
                            feedbackId = "BL_S71200_OB_IN_S7300400_NOT_SUPPORTED";
                        }
                    }
                }
                else
                {
                    if (subtypeOfBlock.EndsWith("OB"))
                    {
                        // OBs by source file are by default only for classics
                        if ((extTargetFamilyOfBlock != null) && (extTargetFamilyOfBlock != controllerTargetFamily))
                        {
                            // OBs of an other CPU family are not supported
                            messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), extTargetFamilyOfBlock, objectName, controllerTargetFamily);
                            feedbackId = "BL_OBJECT_NOT_SUPPORTED_DIFFPLC";
                        }
                        else if (string.Compare("MC7_CLASSIC", TargetContext, true, CultureInfo.InvariantCulture) == 0)
                        {
                            // Classic OBs are not supported on plus targets
                            feedbackId = "BL_S7300400_OB_IN_S71200_NOT_SUPPORTED";
                        }
                        else
                        {
                            // A plus OB is not supported, e.g. a TO_... (time interrupt)
                            // OBs that are not allowed are detected in Block.CommitNumber()
                            feedbackId = "BL_UNKNOWN_OB_TYPE_NOT_SUPPORTED";
                        }
                    }
                    else
                    {
                        // regular or LAD/FDB OB blocks (because they have TargetFamily)
                        IOBType obData = ((IOnlinePlusCodeBlock)(IPlusCodeBlock)this).OBData?.OBType;

                        // OBData can be null as the target family attribute can still be not definetly determined at 
                        // time of opening the block through the pvc. Though then the appearing exception is a bit ugly
                        if (obData == null)
                        {
                            if ((extTargetFamilyOfBlock != null) && (extTargetFamilyOfBlock != controllerTargetFamily))
                            {
                                // OBs of an other CPU family are not supported
                                messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), extTargetFamilyOfBlock, objectName, controllerTargetFamily);
                                feedbackId = "BL_OBJECT_NOT_SUPPORTED_DIFFPLC";
                            }
                            else
                            {
                                // A OB with wrong number for this target is not supported on a plus CPU
                                messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), objectName);
                                feedbackId = "BL_OBJECT_NOT_SUPPORTED_IN_PLC";
                            }
                        }
                        else
                        {
                            // The following is only for safety reasons, not expected to occur
                            if (!obData.IsValidNumber(Number))
                            {
                                if ((extTargetFamilyOfBlock != null) && (extTargetFamilyOfBlock != controllerTargetFamily))
                                {
                                    // OBs of an other CPU family are not supported
                                    messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), extTargetFamilyOfBlock, objectName, controllerTargetFamily);
                                    feedbackId = "BL_OBJECT_NOT_SUPPORTED_DIFFPLC";
                                }
                                else
                                {
                                    // A OB with wrong number for this target is not supported on a plus CPU
                                    messageParams = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this, null), objectName);
                                    feedbackId = "BL_OBJECT_NOT_SUPPORTED_IN_PLC";

                                }
                            }
                        }
                    }
                }

                // An empty feedback id means the OB checks found no problem and the remaining
                // checks continue.
                if (!string.IsNullOrEmpty(feedbackId))
                {
                    message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", feedbackId, CreateUnsupportedTitle(), messageParams);

                    if (!string.IsNullOrEmpty(extTargetFamilyOfBlock))
                    {
                        DetailedSupportInformation = "check Classic/Plus target context - the from " + extTargetFamilyOfBlock + " copied block is not supported on the current target";
                    }
                    else
                    {
                        DetailedSupportInformation = "check Classic/Plus target context - the block is not supported on the current target";
                    }

                    return ProhibitedActions.DisplayOnlyMode;
                }
            }

            // Case: The block is no array DB or the target supports array DBs

            // Only the according fb can be used as parent for an instance db
            // in S7-300/400, don't enable array dbs when only FBs for S1200 are parent.
            var dataBlock = this as IDataBlock;
            if (dataBlock != null)
            {
                // do not change the code below to use dataBlock.IsIDB since it does not work for array dbs currently.
                if (isArrayDB || isIDB)
                {
                    var parent = dataBlock.SourceObject;
                    // Parents that are references or are being deleted are skipped, so their DBs
                    // are not reported here.
                    if (parent != null && parent.CoreObject != null && !parent.CoreObject.IsTRef && !parent.CoreObject.IsDeleting)
                    {
                        if ((!parent.ObjectState.CanUseInProgram) || notSupportedAfterUpload)
                        {
                            var p = new MessageCellParameters(
                                StandardLocationNavigator.SelectInPNV(dataBlock, null),
                                Name, parent.Name);
                            message = feedbackManager.CreateMessageCell("FeedbackBlocklogic",
                                                                        "BL_BLOCK_UNSUPPORTED_IDB",
                                                                        CreateUnsupportedTitle(), p);

                            DetailedSupportInformation = "check support of array DBs and IDBs - unsupported because of its unsupported FB parent " + parent.Name;

                            return ProhibitedActions.DisplayOnlyMode;
                        }
                    }
                }
                else if (!IsOnlineObject)
                {
                    // The following check doesn't work if the object is not open!
                    DatablockTypeStructure datablockType = dataBlock.DatablockType;

                    if (datablockType.Type == DatablockType.Array)
                    {
                        // Call the check as early as possible before checking the IDB parent as this broke the Array DB support test
                        if (!InternalFeatureSet.IsArrayDBSupported())
                        {
                            message = feedbackManager.CreateMessageCell("FeedbackBlocklogic",
                                                                        "BL_ARRAYDB_NOT_SUPPORTED",
                                                                        CreateUnsupportedTitle(), null);

                            DetailedSupportInformation = "check support of array DBs and IDBs - Array DBs are not supported on the current target";

                            return ProhibitedActions.DisplayOnlyMode;
                        }
                        else
                        {
                            // Array DBs are only supported with optimized access
                            if (!OnlySymbolicAccess)
                            {
                                message = feedbackManager.CreateMessageCell("FeedbackBlocklogic",
                                                                            "BL_ARRAYDB_NON_OPTIMIZED",
                                                                            CreateUnsupportedTitle(), null);

                                DetailedSupportInformation = "check support of array DBs and IDBs - OnlySymbolicAccess false is not allowed for Array DBs";

                                return ProhibitedActions.DisplayOnlyMode;
                            }
                        }
                    }
                }
            }

            // optimized access
            if (OnlySymbolicAccess)
            {
                if (PLC.IsClassicPLC)
                {
                    message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", "BL_OPTIMIZED_BLOCK_NOT_SUPPORTED",
                                                                CreateUnsupportedTitle(), null);
                    message.LocationNavigator = StandardLocationNavigator.SelectInPNV(this, null);

                    DetailedSupportInformation = "check optimized access - OnlySymbolicAccess true is not allowed on classic targets";

                    return ProhibitedActions.DisplayOnlyMode;
                }
            }
            else
            {
                // Does only apply for OB1 since all other standard blocks are supported and must use optimized access
                if (Blocktype == BlockClass.OB)
                {
                    // The plc scope attribute exists for ControllerTargets only.
                    if ((PLC.PlcScope == PlcScope.S71200) ||
                        (PLC.PlcScope == PlcScope.S71200G2))
                    {
                        string deviceScope = PLC.PlcScope == PlcScope.S71200 ? "S7-1200" : "S7-1200 G2";
                        var p = new MessageCellParameters(null, deviceScope);
                        message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", "BL_STANDARD_BLOCK_NOT_SUPPORTED",
                                                                    CreateUnsupportedTitle(), p);
                        message.LocationNavigator = StandardLocationNavigator.SelectInPNV(this, null);

                        DetailedSupportInformation = "check optimized access - OBs with OnlySymbolicAccess false are not allowed on " + deviceScope + " targets";

                        return ProhibitedActions.DisplayOnlyMode;
                    }
                }

            }

            // Gets whether the block is supported by the current target or not.
            // Note: All blocks used by unsupported DLCs are included here.
            // Note: The compiler, that is selected for the block, must be bound.
            ICompilerDescriptionService iCompilerDescriptionService = GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);

            string messageId;
            MessageCellParameters parameters;
            // This check needs the block's compiler to be bound; a null message id still creates a
            // message cell.
            if (!iCompilerDescriptionService.GetIsBlockSupported(this, out messageId, out parameters))
            {
                message = feedbackManager.CreateMessageCell("FeedbackBlocklogic", messageId,
                                                 CreateUnsupportedTitle(), parameters);

                if (!String.IsNullOrEmpty(messageId))
                {
                    DetailedSupportInformation = "check compiler description service - method GetIsBlockSupported returns false with message id " + messageId;
                }
                else
                {
                    DetailedSupportInformation = "check compiler description service - method GetIsBlockSupported returns false";
                }

                return ProhibitedActions.DownloadInModifiedStateAction;
            }

            // Returns the actions and message decided by the compiler description service
            // unchanged.
            if (!iCompilerDescriptionService.GetIsIecplObjectSupported(this, out prohibitedActions, out message))
            {
                DetailedSupportInformation = "check compiler description service - method GetIsIecplObjectSupported returns false";

                return prohibitedActions;
            }

            return ProhibitedActions.None;
        }

        /// <summary>
        /// Checks if the current ICodeBlock is a Fail Safe block after being copied from S7-1200 (not FS) to S7-1500 (FS).
        /// This function expects that the target families of block and PLC are not equal.
        /// </summary>
        /// <param name="extTargetFamilyOfBlock"></param>
        /// <returns></returns>
        private bool IsCodedPlusFailsafeBlockOnPlusCpu(string extTargetFamilyOfBlock)
        {
            // only protected code blocks on Failsafe CPU are eligible for the worakround (most complicated check first - BRIVOBEX/KH)
            ICodeBlock codeBlock = this as ICodeBlock;
            // Requires both the controller and the block's recorded family to be plus families,
            // and a coded failsafe block.
            return codeBlock != null && PLC.IsPlusPLC && IsPlusPLC(extTargetFamilyOfBlock) &&
                InternalUtilities.IsCodedFailsafeBlock((IBlock)codeBlock);
        }

        /// <summary>
        /// Checks if the given target family belongs to a plus cpu.
        /// </summary>
        /// <param name="controllerTargetFamily"></param>
        /// <returns></returns>
        private static bool IsPlusPLC(string controllerTargetFamily)
        {
            // Matching is by substring, so any family name containing one of these tokens counts
            // as plus.
            if (controllerTargetFamily.Contains("S71500"))
            {
                return true;
            }
            if (controllerTargetFamily.Contains("S71200G2"))
            {
                return true;
            }
            if (controllerTargetFamily.Contains("S71200"))
            {
                return true;
            }
            if (controllerTargetFamily.Contains("S7200"))
            {
                return true;
            }

            return false;
        }

        #region Title creation methods

        private static MultiLanguageString CreateUnsupportedTitle()
        {
            return ReleaseManagementUtils.CreateUnsupportedTitle();
        }

        #endregion

        public event EventHandler<EventArgs> SupportStateChanged;

        #region IecplProto.Events.Notifications

        /// <summary>
        /// Handles IecplProto.Events.Notifications with NotificationKind equals Connection.
        /// </summary>
        protected void OnBlockChangedRead(IObjectChanges<IIECPLObject> changes)
        {
            if (changes == null)
            {
                throw new ArgumentNullException("changes");
            }

            if (CoreObject == null)
            {
                return;
            }

            foreach (IObjectChange<IIECPLObject> objectChange in changes.GetObjectChanges())
            {
                // The subscription may deliver changes for other objects; only this block's core
                // object is handled.
                if (objectChange.ChangedObject.CoreObject == CoreObject)
                {
                    foreach (IPropertyDescription propertyDescription in objectChange.Changes.Properties)
                    {
                        switch ((IecplProperty.Is)propertyDescription.PropertyId)
                        {
                            case IecplProperty.Is.Title:
                                FirePropertyChangedEvent(string.Empty, "Title");
                                break;
                            case IecplProperty.Is.Comment:
                                FirePropertyChangedEvent(string.Empty, "Comment");
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires PropertyChanged event of the PropertyAdapterDictionary with the given parameters. Also fires TimestampChanged events
        /// for select attributes of the block.
        /// </summary>
        /// <param name="attributeSetName">Name of the attribute set containing the changed attribute.</param>
        /// <param name="attributeName">Name of the attribute that was changed.</param>
        public void FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            // The block's own listeners are told first, then timestamp listeners, then the
            // property adapter dictionary.
            if (PropertyChanged != null)
            {
                PropertyChanged(attributeName);
            }

            switch (attributeName)
            {
                case "InterfaceModified":
                    if (InterfaceModifiedChanged != null)
                    {
                        InterfaceModifiedChanged(CoreObject);
                    }
                    break;
                case "CodeModified":
                    if (CodeModifiedChanged != null)
                    {
                        CodeModifiedChanged(CoreObject);
                    }
                    break;
                case "Modified":
                    if (ModifiedChanged != null)
                    {
                        ModifiedChanged(CoreObject);
                    }
                    break;
            }

            // The dictionary getter also refreshes read-only states before the event is forwarded.
            if (PropertyAdapterDictionary != null)
            {
                PropertyAdapterDictionary.FirePropertyChangedEvent(attributeSetName, attributeName);
            }
        }

        protected void FireBlockDeletedEvent()
        {
            if (m_BlockDeletedHandler != null)
            {
                m_BlockDeletedHandler();
            }
        }

        /// <summary>
        /// Adding service for my ident manager to the ident manager management service object
        /// </summary>
        protected void RegisterIdentManager()
        {
            IdentManagerRegisterMode registerMode = GetIdentManagerRegisterMode();

            m_IdentMangerCookie = IdentManager.Register(registerMode);
        }

        /// <summary>
        /// Gets the IdentManagerRegisterMode
        /// Can be overridden to allow IdentManager registration even in offline mode.
        /// </summary>
        /// <returns></returns>
        protected virtual IdentManagerRegisterMode GetIdentManagerRegisterMode()
        {
            // Offline blocks register no ident manager by default; subclasses override this to
            // register anyway.
            if (PLC.IsOnline)
            {
                return IdentManagerRegisterMode.IdentManagerOnline;
            }
            else
            {
                return IdentManagerRegisterMode.None;
            }
        }

        /// <summary>
        /// Removing service for my ident manager to the ident manager management service object
        /// </summary>
        protected void UnregisterIdentManager()
        {
            // unregister our services (binder)
            // this will cause the line ident managet to be disposed, since the cookie will be also disposed by our idnet manager (TIA463746)
            m_IdentMangerCookie.Dispose();
            m_IdentMangerCookie = null;
        }

        /// <summary>
        /// Unregisters the ident manager and registers it again to cause 
        /// a rebind of the platform.
        /// </summary>
        internal void RefreshIdentManagerRegistration()
        {
            // A null cookie means the block is not open; refreshing then does nothing rather than
            // registering an ident manager that no Close would release.
            if (m_IdentMangerCookie != null)
            {
                UnregisterIdentManager();
                RegisterIdentManager();
            }
        }

        /// <summary>
        /// Handles IecplProto.Events.Notifications with NotificationKind equals Update.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Recheck changes")]
        protected virtual void OnBlockChangedUpdateBL(IObjectChanges<IIECPLObject> changes)
        {
        }

        #endregion

        /// <summary>
        /// Sets the specified attribute of this IBlockBase object to the specified value without producing Command to undo/redo.
        /// </summary>
        /// <param name="attribute">Name of the attribute that should be changed.</param>
        /// <param name="newValue">New value for the specified attribute.</param>
        protected virtual void SetValueWithoutCommand(string attribute, object newValue)
        {
            if (newValue == null)
            {
                return;
            }

            var mlcMapperService = this.CoreObject.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(this.CoreObject.GetWorkingContext(), this.CoreObject);

            // Non-string values are ignored for the text attributes, but UINumber still receives
            // the raw value.
            var currentValue = newValue as String; // all values set by the PVC are strings
            switch (attribute)
            {
                case "Name":
                    INamespaceEntity namespaceEntity = this.GetService<INamespaceEntity>();
                    if (currentValue != null && currentValue != namespaceEntity.EntityName)
                    {
                        namespaceEntity.SetEntityName(currentValue);
                        // A rename marks the block as not to be made.
                        this.SetMakeBlock(false);
                    }
                    return;
                case "Title":
                    if (currentValue != null && currentValue != Header.Title)
                    {
                        Header.SetTitle(currentValue, null);
                    }

                    // The method SetTitle above only triggers a command, so the request is sent to the change service here.
                    if (mlcMapperService != null)
                    {
                        mlcMapperService.Create("S7_BlockTitle", MlcContextType.Expand);
                    }

                    return;
                case "Comment":
                    if (currentValue != null && currentValue != Header.Comment)
                    {
                        Header.SetComment(currentValue, null);
                    }

                    if (mlcMapperService != null)
                    {
                        mlcMapperService.Create("S7_BlockComment", MlcContextType.Expand);
                    }

                    return;
                case "HeaderVersion":
                    if (currentValue != null && currentValue != Header.Version)
                    {
                        Header.SetHeaderVersion(currentValue);
                    }
                    return;
                case "HeaderFamily":
                    if (currentValue != null && currentValue != Header.Family)
                    {
                        Header.SetHeaderFamily(currentValue);
                    }
                    return;
                case "HeaderAuthor":
                    if (currentValue != null && currentValue != Header.Author)
                    {
                        Header.SetHeaderAuthor(currentValue);
                    }
                    return;
                case "HeaderName":
                    if (currentValue != null && currentValue != Header.HeaderName)
                    {
                        Header.SetHeaderName(currentValue);
                    }
                    return;
                case "UINumber":
                    RenumberBlockByUI(newValue);
                    break;
            }
        }

        // Method for renumbering blocks from UI without command, goes directly to the core object
        // and to Binned Generic Attributes of IGeneralBlockSourceData. Also the fingerprint that is relevant
        // for block compares is invalidated.
        private void RenumberBlockByUI(object number)
        {
            int numberValue = -1;
            string expandoValue = null;
            if (number is int)
            {
                numberValue = (int)number;
                // Renumbering to the current number returns early and leaves the fingerprint
                // valid; non-numeric strings throw in int.Parse.
                if (numberValue == Number)
                {
                    return;
                }
                else
                {
                    expandoValue = Blocktype.AsString() + numberValue;
                }
            }
            else if (number is string)
            {
                numberValue = int.Parse((string)number);
                if (numberValue == Number)
                {
                    return;
                }
                else
                {
                    expandoValue = Blocktype.AsString() + numberValue;
                }
            }

            // Values that are neither int nor string change nothing, but the general fingerprint
            // is still invalidated.
            if (!string.IsNullOrEmpty(expandoValue))
            {
                string attribute = "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.Number";
                this.TryGetPropertyAdapter(attribute).PropertyValue = numberValue;
            }

            this.CoreObject.InvalidateFingerprint(FingerprintId.General);
        }

        /// <summary>
        /// Dito SetValueWithoutCommand.
        /// Called at the beginning of SetupPropertyAdapterDictionary() to provide special attribute changes as well.
        /// </summary>
        protected virtual void DoBlockPreparationForPvc()
        {
            // Overwrite to do the work.
        }

        #region virtual members

        /// <summary>
        /// Can be used to create language services
        /// </summary>
        /// <returns>Created language service container</returns>
        protected virtual LanguageServiceContainer CreateLanguageServiceContainer()
        {
            // Return null per default to not distracting basic implementations with irrelevant models.
            return null;
        }

        /// <summary>
        /// Determines whether [CanOpen is always hidden] to comply with blocks of common sources.
        /// </summary>
        /// <returns>True for all blocks</returns>
        public virtual bool CanOpen()
        {
            return true;
        }

        /// <summary>
        /// Initialization of the extendable attribute service of the block core object.
        /// </summary>
        protected override ExpandoAttributeSet InitExpandInformation()
        {
            ExpandoAttributeSet expandInfo = new ExpandoAttributeSet(CoreObject);

            // These two attributes are added for every block; the rest only when a controller
            // target exists.
            expandInfo.AddAttribute("ProtectionVersionId", typeof(int), 0);
            expandInfo.AddBoolAttribute("NotSupportedAfterUpload");

            // Namespace attribute has intentionally not been used for download history because attributes are stored in expando attributes
            // which have not been copied with versions before TIA269 EP1 where download history would have been introduced.
            IecplObjectBase.InitDownloadHistoryAttribute(Blocktype, expandInfo);

            // Init all below attributes only for blocks supporting ControllerTargets (also for IDBs since DBs do
            // have an expando attribute now).
            if (ControllerTarget != null)
            {
                // Existing values are kept; attributes are only added when missing so loaded data
                // is not reset.
                if (expandInfo.GetAttribute("TargetFamily") == null)
                {
                    expandInfo.AddAttribute("TargetFamily", typeof(string), string.Empty);
                }

                if (expandInfo.GetAttribute("ESFunctionalityLevel") == null)
                {
                    expandInfo.AddAttribute("ESFunctionalityLevel", typeof(long), 0L);
                }

                if (expandInfo.GetAttribute("ESLanguageLevel") == null)
                {
                    expandInfo.AddAttribute("ESLanguageLevel", typeof(long), 0L);
                }

                // Always add attribute 'BlockLanguageLevel' which defines the highest allowed block language level of the corresponding block
                // for shared blocks. PROFINET Gen IO PLUS device blocks and motion control blocks are excluded from this
                // and handle BlockLanguageLevel on their own.

                // S71200 and S71200G2 CPUs are detected as plus atm.
                if (PLC.IsPlusPLC && (expandInfo.GetAttribute("BlockLanguageLevel") == null))
                {
                    // The maximum value means no language level limit until one is set.
                    expandInfo.AddAttribute("BlockLanguageLevel", typeof(long), long.MaxValue);
                }
            }
            return expandInfo;
        }

        /// <summary>
        /// Gets the attribute security model.
        /// </summary>
        /// <value>The attribute security model.</value>
        protected IAttributeSecurity AttributeSecurity
        {
            get { return DlcLocater.LoadDlc<IAttributeSecurity>("PlcLanguages.BlockLogic.AttributeSecurity"); }
        }

        #endregion Attribute Security Management

        #region Business Logic fields

        protected bool SuspendWriteNotifications
        {
            get { return m_SuspendWriteNotifications; }
            set { m_SuspendWriteNotifications = value; }
        }

        protected EventHandler ForwarderObjectChangedHandler
        {
            get { return m_ForwarderObjectChangedHandler; }
            set { m_ForwarderObjectChangedHandler = value; }
        }

        protected EventHandler ExtenderObjectChangedHandler
        {
            get { return m_ExtenderObjectChangedHandler; }
            set { m_ExtenderObjectChangedHandler = value; }
        }
        #endregion Business Logic fields

        #region Copy & Paste

        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Changes made while the core object is used without binding are ignored.
            if (GlobalContext.CurrentContext == OperationContext.CoreObjectUsedWOBinding)
            {
                return;
            }

            if ((modelChangeTypes & (ModelChangeTypes.Attributes | ModelChangeTypes.Links)) != ModelChangeTypes.None)
            {
                if (modelChanges == null)
                {
                    throw new ArgumentNullException("modelChanges");
                }

                IObjectChanges objectChanges = modelChanges.GetObjectChanges(CoreObject.Id);
                if (objectChanges.IsAttributesChanged)
                {
                    // During paste the attribute changes are skipped entirely so the new block's
                    // data stays as copied.
                    if (GlobalContext.CurrentContext == OperationContext.PasteDuringCopy)
                    {
                        // This block currently gets pasted through a copy operation. 
                        // The SourceInformation of the new blockl, may not (incorrectly) refer to the source objects.

                        // We will skip processing of the attribute changes. This leaves the new block unchanged.
                        // Specifially any SourceInformation will still refer to the original source objects!

                        return;
                    }

                    // react on write notification to combine message boxes to a single one

                    foreach (IAttributeChange attributeChange in objectChanges.GetChangedAttributes())
                    {
                        switch (notificationType)
                        {
                            case NotificationType.Write:
                                string attributeFQName = attributeChange.AttributeSetInfo.FullName + ".";
                                if (attributeFQName + attributeChange.AttributeName == WriteProtectionHelper.WriteProtectionAttributeFqName
                                    || attributeFQName + attributeChange.AttributeName == WriteProtectionHelper.WriteProtectionDataAttributeFqName)
                                {
                                    AttributeSecurity.CheckAndUnregister(CoreObject, attributeFQName + attributeChange.AttributeName);
                                }

                                bool ownCompareStateChangedByMySelf = false;

                                if (IsOnlineObject && attributeChange.AttributeName == "OwnCompareState")
                                {
                                    IOnlineObjectData onlineObjectData = CoreObject.GetAttributeSet<IOnlineObjectData>();

                                    // An unknown compare state right after upload is computed here
                                    // and written back unless the object is being deleted.
                                    if (onlineObjectData.OwnCompareState == OnlineCompareState.Unknown)
                                    {
                                        // just after uploaded, the core object's pareding sequence has not been created yet so the flushed data can't be 
                                        // compared. an offline core object is  needed.
                                        OnlineCompareState compareState = IECPLCompareManager.Compare(CoreObject).OnlineCompareState;

                                        if (CoreObject.IsDeleting == false && CoreObject.IsDeleted == false)
                                        {
                                            onlineObjectData.OwnCompareState = compareState;

                                            ownCompareStateChangedByMySelf = true;
                                        }
                                    }
                                }

                                // A compare state set by this handler does not raise a write
                                // notification, which would otherwise report its own change.
                                if (!SuspendWriteNotifications && !ownCompareStateChangedByMySelf)
                                {
                                    FireWriteNotification(attributeChange);
                                }

                                break;

                            case NotificationType.BusinessLogic:

                                if (IsOnlineObject)
                                {
                                    // Online code blocks update rt attributes only so reset cached property page description (to 
                                    // update target object description of message cell) when properties are changed.
                                    m_PropertyPageDescription = null;
                                }
                                else
                                {
                                    // offline blocks notify UI
                                    FireUpdateBLNotification(attributeChange);
                                }

                                break;
                        }
                    }
                }

                if (objectChanges.IsLinksChanged)
                {
                    if (notificationType == NotificationType.BusinessLogic)
                    {
                        // Only changes to the loadable binaries relation reset the cached binary.
                        if (objectChanges.GetChangedLinks().Any(link => link.Relation.Id == Parent4LoadableBinaryData.LoadableBinaries))
                        {
                            ResetLoadableBinary();
                        }
                    }
                }

                if (objectChanges.IsDeleted)
                {
                    // Listeners are told before Dispose, which removes the core object event
                    // handler.
                    FireBlockDeletedEvent();
                    Dispose();
                }
            }
        }

        protected override void OnCreate(object customInitializer)
        {
            base.OnCreate(customInitializer);

            var coreTypeObjectAttributes = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            var generalBlockSourceData = CoreObject.GetAttributeSet<IGeneralBlockSourceData>();

            PlcLibraryServiceCreateInitialization.ProcessCreateInitialization(CoreObject, coreTypeObjectAttributes.VersionId, generalBlockSourceData.OriginalPartName);
        }

        #endregion

        protected override void FireFlushContentEvent()
        {
            if (FlushContents != null)
            {
                FlushContents();
            }
        }

        #region Initializer

        protected void InitializeObjectFromInitializer(ICoreObject obj, IInitializeParams initParams)
        {
            // Accepts either one initializer or a sequence of them; any other initializer is
            // ignored.
            object inits = (null == initParams) ? null : initParams.CustomInitializer;

            if (inits is IEnumerable<ICustomObjectInitializer>)
            {
                InitializeObjectFromInitializer(obj, (IEnumerable<ICustomObjectInitializer>)inits);
            }
            else if (inits is ICustomObjectInitializer)
            {
                ((ICustomObjectInitializer)inits).Initialize(obj);
            }
        }

        protected static void InitializeObjectFromInitializer(ICoreObject obj, IEnumerable<ICustomObjectInitializer> initializerEnum)
        {
            foreach (ICustomObjectInitializer initializer in initializerEnum)
            {
                initializer.Initialize(obj);
            }
        }

        #endregion

        #region Notification and PropertyChangedEvent handling

        /// <summary>
        /// Processes any changed attribute, fires appropriate notifications
        /// </summary>
        /// <remarks>The attribute might still be changed before its commitment</remarks>
        protected void FireWriteNotification(IAttributeChange attributeChange, TimestampType timestampType)
        {
            if (attributeChange == null)
            {
                throw new ArgumentNullException("attributeChange");
            }

            FirePropertyChangedEvent(attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);

            if (BlockFactory != null)
            {
                // invoke block modified event
                BlockFactory.InvokeBlockModifiedEvent(ControllerTarget, CoreObject, Blocktype,
                    attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
            }

            TriggerTimestamp(timestampType);
        }

        /// <summary>
        /// Processes any changed attribute regarding BusinessLogic, fires appropriate notifications
        /// </summary>
        protected virtual void FireUpdateBLNotification(IAttributeChange attributeChange)
        {
            switch (attributeChange.AttributeName)
            {
                case "BlockType":
                case "Number":
                case "AutoNumber":
                    FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "AbsoluteName");
                    // TIA190839: UINumber is flushed and on load UINumber gets changed via the property adapter which does not change the expando.
                    FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "UINumber");
                    break;
                case "Name":
                    // TIA290071: Work around to update block interface view.
                    // This can be removed when the command support is
                    // abandoned in this code.
                    this.BlockInterface.NotifyNameChanged(true);
                    break;
            }

            // Fire PropertyChanged event of property adapter dictionary
            FirePropertyChangedEvent(attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);

            // invoke block modified event
            if (BlockFactory != null)
            {
                BlockFactory.InvokeBlockModifiedEvent(ControllerTarget, CoreObject, Blocktype,
                    attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
            }
        }

        /// <summary>
        /// Processes any changed attribute, fires appropriate notifications
        /// </summary>
        /// <remarks>The attribute might still be changed before its commitment</remarks>
        protected virtual void FireWriteNotification(IAttributeChange attributeChange)
        {
            if (attributeChange == null)
            {
                throw new ArgumentNullException("attributeChange");
            }

            TimestampType timestampType = TimestampType.UnknownObject;
            switch (attributeChange.AttributeName)
            {
                case "Number":
                    // notify all views and subscribets about the change
                    FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "NameExtension");

                    // Special PND requirement to notify about UINumber Changes, TIA113528: Number changed doesn't update PND adss
                    FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "UINumber");

                    // notify all views and subscribets about the changeDiagnostics
                    FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "AbsoluteName");

                    // invalidate block number at the last compile time so we will need to recalc the fingerprint for interface.
                    SetBlockNumberModified();

                    //  TIA159355: DB Header not updated even block number has changed.
                    //  Due to Fingerprint, interface in the source is newly generated.
                    BlockInterface.NotifyNumberChanged();

                    // Force refresh of Block Data Details
                    TimeStamps.LastDownload = DateTimeExtensions.Empty;

                    // Renumbering changes the interface timestamp on classic controllers and for
                    // instance DBs, otherwise the code object timestamp.
                    timestampType = PLC.IsClassicPLC || ((this is IDataBlock) && ((IDataBlock)this).IsIDB)
                                        ? TimestampType.CodeInterface
                                        : TimestampType.CodeObject;
                    break;

                case "BlockType":
                    timestampType = TimestampType.CodeObject;
                    FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "AbsoluteName");
                    break;

                case "BlockLanguage":
                    timestampType = TimestampType.CodeLanguage;
                    break;

                // A compare state of Missing is reported as deletion and also stamps an unknown
                // object timestamp.
                case "OwnCompareState":
                    if (CoreObject.GetAttributeSet<IOnlineObjectData>().OwnCompareState == OnlineCompareState.Missing)
                    {
                        FireBlockDeletedEvent();
                    }
                    break;

                case "Comment":
                    break;

                // Other attributes are notified only for timestamp, header and expando block
                // attributes; anything else returns without notification.
                default:
                    // Only timestamp attributes, plc header attributes and core attributes which have been
                    // converted to expando attributes are notified here.
                    if ((attributeChange.AttributeSetInfo.Name == "ITimestampData") ||
                        (attributeChange.AttributeSetInfo.Name == "VelvoTroHeaderData") ||
                        (Siemens.Welrator.Lang.Toolbox.EnumConverter.TryParse(attributeChange.AttributeName, out BlockAttribute _)))
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
            }

            FireWriteNotification(attributeChange, timestampType);
        }

        #endregion

        #region Base class overrides

        /// <remarks>We deliver an XamlHandler if requested - maybe more here in the future</remarks>
        protected virtual object Base_GetService(Type serviceType)
        {
            // TIA34790: business logic is not private anymore

            if (serviceType == typeof(IPropertyContainer))
            {
                return CoreObject.GetCoreService(serviceType);
            }
            else if (serviceType == typeof(IPropertyContainerExtender))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyContainerForwarder))
            {
                return this;
            }
            else if (serviceType == typeof(IBusinessLogicObject))
            {
                return this;
            }
            else if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }
            else if (serviceType == typeof(IClipboardSource))
            {
                return CoreObject.GetService(serviceType);
            }
            else if (serviceType == typeof(IStructureItem) || serviceType == typeof(IStructureRoot))
            {
                // TIA82731: only provided in Openness mode
                if (OpnsStaticHelper.IsOpennessModeActive(BlockWorkingContext))
                {
                    return CoreObject.GetService(serviceType);
                }
            }
            else if (serviceType == typeof(IBrowsable) || serviceType == typeof(IWorkingContextProvider))
            {
                // TIA82731: only provided in Openness mode
                if (OpnsStaticHelper.IsOpennessModeActive(BlockWorkingContext))
                {
                    return this;
                }
            }
            else if (serviceType == typeof(ICoreObject))
            {
                return CoreObject;
            }

            // Attribute providers are asked before the regular service lookup.
            return AttributeProviderImplementor.TryGetInstance(this, serviceType) ?? GetService(serviceType);
        }
        #endregion

        protected virtual void ResetLoadableBinary()
        {
        }

        public abstract IBaseLoadableBinary GetOrCreateLoadableBinary();

        protected abstract void InitializePropertyAdapterDictionaryIfRequired();

        public abstract void OnInitialize(ICoreObject obj, IInitializeParams initParams);
    }
}
