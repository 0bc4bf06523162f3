/*
 * Wraps a class block's core object and exposes its class data, its base class and its method
 * blocks through the block interfaces, loading each of them on first access. Property writes that
 * bypass commands go through SetValueWithoutCommand. It updates the base-class link or the stored
 * attribute, pushes IecCheck and SetEnoFlagAutomatically down to every method block, and then
 * invalidates the general fingerprint. Work and load memory sizes are sums over the method blocks
 * and are reported only while the block is Compiled. Adding or removing a method block drops a
 * Compiled state to partially compiled. DoOpen and DoClose register and subscribe the same four
 * things in the same order, and Dispose unhooks the method-block events before disposing the
 * collection.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Resources;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DatavalueZeroInitialization;
using Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider;
using Siemens.Welrator.Lang.Message;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.SwTarget;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ErrorList;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.SuppressOptimization.Context;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.DataModelExtension.TypeExpansion;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Global.Resources;
using Siemens.Welrator.PlcLanguages.Models.PouUdt.Fingerprint;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.SideLoadableBlockCreationPipeline;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockEditorContextKind = Siemens.Welrator.PlcLanguages.PLInternal.OperationContext;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

internal class ClassBlock : BlockBase, IClassBlock, IBlockBase, IIECPLObject, IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider, IExpandoAttributeAccess, IPropertyDirectAccess, IServiceProvider, IPropertyContainerExtender, IPropertyContainerForwarder
{
    /// <summary>
    /// Class attribute set of the core object, fetched once by the ClassData property and reused
    /// after that.
    /// </summary>
    private IClassData m_ClassData;

    /// <summary>
    /// Resolved base class. Null means either not resolved yet or no base-class link, so BaseClass
    /// repeats the link lookup on every read while no base exists.
    /// </summary>
    private IClassBlock m_BaseClass;

    private IMethodBlockCollection m_MethodBlocks;

    private ISubscription m_ClassBlockChangeReadSubscription;

    private IMethodBlockSearchService m_MethodBlockSearchService;

    /// <summary>
    /// Cached loadable binary. ResetLoadableBinary clears it, and GetOrCreateLoadableBinary
    /// replaces it when it is missing or no longer valid.
    /// </summary>
    private PlusLoadableBinary m_PlusLoadableBinary;

    /// <summary>
    /// Makes Dispose run its body once; later calls do nothing.
    /// </summary>
    private bool m_Disposed;

    private ICoreObjectNotificationBroker m_NotificationBroker;

    /// <summary>
    /// The attribute set is read from the core object on first use only.
    /// </summary>
    private IClassData ClassData => m_ClassData ?? (m_ClassData = CoreObject.GetAttributeSet<IClassData>());

    private IMethodBlockSearchService MethodBlockSearchService => m_MethodBlockSearchService ?? (m_MethodBlockSearchService = new MethodBlockSearchService(this));

    protected ICoreObjectNotificationBroker NotificationBroker
    {
        get
        {
            if (m_NotificationBroker == null)
            {
                // One broker per block, created from the resolved factory for the core object's
                // context; MethodBlocks hands this broker to its collection.
                ICoreObjectNotificationBrokerFactory coreObjectNotificationBrokerFactory = BlockWorkingContext.DlcResolver.Get<ICoreObjectNotificationBrokerFactory>();
                m_NotificationBroker = coreObjectNotificationBrokerFactory.Create(CoreObject.Context);
            }
            return m_NotificationBroker;
        }
    }

    public IClassBlock BaseClass
    {
        get
        {
            // A null result is not cached, so a block without a base class queries the link again
            // on each access.
            if (m_BaseClass == null)
            {
                ICoreObject linkedObject = CoreObject.GetLinkedObject(Siemens.Welrator.Lang.Model.OOP.ClassData.BaseClass, GetLinkedObjectsFlags.resolve);
                if (linkedObject != null)
                {
                    // The explicit cast throws if the linked object does not implement
                    // IClassBlock.
                    m_BaseClass = (IClassBlock)IecplUtilities.GetIECPLObject(linkedObject);
                }
            }
            return m_BaseClass;
        }
    }

    public IMethodBlockCollection MethodBlocks
    {
        get
        {
            // The collection is created on first access, and the added and removed handlers are
            // attached here exactly once; Dispose detaches them.
            if (m_MethodBlocks == null)
            {
                m_MethodBlocks = new MethodBlockCollection(this, NotificationBroker);
                m_MethodBlocks.MethodBlockAdded += OnMethodBlockAdded;
                m_MethodBlocks.MethodBlockRemoved += OnMethodBlockRemoved;
            }
            return m_MethodBlocks;
        }
    }

    public Accessibility Accessibility => ClassData.Accessibility;

    public CoreBlob MethodList
    {
        get
        {
            return ClassData.MethodList;
        }
        set
        {
            ClassData.MethodList = value;
        }
    }

    /// <summary>
    /// A new text provider is built on every read; nothing is cached.
    /// </summary>
    public override string SyntacticalText => new BlockSyntacticalTextProviderForClassBlock(this).SyntacticalText;

    internal ClassBlock(ICoreObject coreObject, int serviceCookie)
        : base(coreObject, BlockClass.ClassBlock, serviceCookie, isOnlineObject: false)
    {
    }

    /// <summary>
    /// A null or empty attribute name is ignored, and names not handled here fall through to the
    /// base implementation.
    /// </summary>
    void IPropertyDirectAccess.SetValueWithoutCommand(string attribute, object value)
    {
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }
        switch (attribute)
        {
            case "BaseClass":
                {
                    IClassBlock classBlock = value as IClassBlock;
                    // Comparing with the BaseClass getter resolves the current link first, so
                    // m_BaseClass is filled before the removal below. Setting the same block again
                    // leaves the link and the fingerprint untouched.
                    if (classBlock == BaseClass)
                    {
                        break;
                    }
                    // The old link is removed before the new one is added. A null or non-class
                    // value therefore only removes the existing base class.
                    if (m_BaseClass != null)
                    {
                        CoreObject.RemoveLink(Siemens.Welrator.Lang.Model.OOP.ClassData.BaseClass, m_BaseClass.CoreObject);
                        m_BaseClass = null;
                    }
                    if (classBlock != null)
                    {
                        CoreObject.AddLink(Siemens.Welrator.Lang.Model.OOP.ClassData.BaseClass, classBlock.CoreObject);
                        m_BaseClass = classBlock;
                    }
                    CoreObject.InvalidateFingerprint(FingerprintId.General);
                    break;
                }
            case "MethodList":
                {
                    // A value that is not a CoreBlob stores null as the method list.
                    CoreBlob methodList = value as CoreBlob;
                    ClassData.MethodList = methodList;
                    CoreObject.InvalidateFingerprint(FingerprintId.General);
                    break;
                }
            case "Number":
                SetNumberByProperty(value);
                break;
            case "IecCheck":
                {
                    // Accepts a bool, or a string that bool.Parse reads ("True" or "false", in any
                    // letter case; other text throws FormatException). Null or any other type
                    // leaves everything unchanged.
                    bool newValue = false;
                    if (value is bool)
                    {
                        newValue = (bool)value;
                    }
                    else
                    {
                        if (!(value is string))
                        {
                            break;
                        }
                        newValue = bool.Parse((string)value);
                    }
                    // Method blocks are updated first, then the class attribute, then the
                    // fingerprint; reading MethodBlocks here may create the collection.
                    MethodBlocks.ForEach(delegate(IMethodBlock x)
                    {
                        ((IPropertyDirectAccess)x).SetValueWithoutCommand("IecCheck", newValue);
                    });
                    SetExpandoBlockAttribute("IecCheck", newValue);
                    CoreObject.InvalidateFingerprint(FingerprintId.General);
                    break;
                }
            case "SetEnoFlagAutomatically":
                {
                    // Same input handling as IecCheck: a bool or a parsable string, and any other
                    // type is ignored.
                    bool newValue = false;
                    if (value is bool)
                    {
                        newValue = (bool)value;
                    }
                    else
                    {
                        if (!(value is string))
                        {
                            break;
                        }
                        newValue = bool.Parse((string)value);
                    }
                    MethodBlocks.ForEach(delegate(IMethodBlock x)
                    {
                        ((IPropertyDirectAccess)x).SetValueWithoutCommand("SetEnoFlagAutomatically", newValue);
                    });
                    SetExpandoBlockAttribute("SetEnoFlagAutomatically", newValue);
                    CoreObject.InvalidateFingerprint(FingerprintId.General);
                    break;
                }
            default:
                base.SetValueWithoutCommand(attribute, value);
                break;
        }
    }

    /// <summary>
    /// Managed cleanup runs only when disposing is true. The event handlers are removed before the
    /// collection is disposed, so the collection keeps no delegates pointing back to this block.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!m_Disposed)
        {
            if (disposing)
            {
                UnsubscribeClassBlockChangeReadNotification();
                if (m_MethodBlocks != null)
                {
                    m_MethodBlocks.MethodBlockAdded -= OnMethodBlockAdded;
                    m_MethodBlocks.MethodBlockRemoved -= OnMethodBlockRemoved;
                    m_MethodBlocks.Dispose();
                    m_MethodBlocks = null;
                }
            }
            // The flag is set before base.Dispose, so a re-entrant Dispose returns at once.
            m_Disposed = true;
            base.Dispose(disposing);
        }
    }

    public override object GetLanguageService(string serviceName)
    {
        // The service is matched by the full type name string; other names go to the base lookup.
        if (serviceName == typeof(IMethodBlockSearchService).FullName)
        {
            return MethodBlockSearchService;
        }
        return base.GetLanguageService(serviceName);
    }

    public override bool OnlySymbolicAccess => true;

    /// <summary>
    /// A null type throws. The notification and data-bag services are answered with null, so they
    /// are never taken from the base lookup.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType)
    {
        if (serviceType == null)
        {
            throw new ArgumentNullException("serviceType");
        }
        if (serviceType == typeof(INotificationServiceCompileUnits) || serviceType == typeof(ICodeBlockDataBagHost))
        {
            return null;
        }
        return Base_GetService(serviceType);
    }

    public override long GetWorkMemoryLength()
    {
        // Returns -1 when the object state is unsupported or the block is not Compiled. Example:
        // method blocks reporting 100 and 250 give 350.
        long result = -1L;
        if (!ObjectState.IsSupported)
        {
            return result;
        }
        if (CurrentChangeState == ChangeState.Compiled)
        {
            long workMemoryLengthSum = 0L;
            MethodBlocks.ForEach(delegate(IMethodBlock x)
            {
                workMemoryLengthSum += ((IIECPLObject)x).GetWorkMemoryLength();
            });
            result = workMemoryLengthSum;
        }
        return result;
    }

    public override long GetLoadMemoryLength()
    {
        // Same rule as the work memory length: -1 unless supported and Compiled, otherwise the sum
        // of the method blocks' load memory lengths.
        long result = -1L;
        if (!ObjectState.IsSupported)
        {
            return result;
        }
        if (CurrentChangeState == ChangeState.Compiled)
        {
            long loadMemoryLengthSum = 0L;
            MethodBlocks.ForEach(delegate(IMethodBlock x)
            {
                loadMemoryLengthSum += ((IIECPLObject)x).GetLoadMemoryLength();
            });
            result = loadMemoryLengthSum;
        }
        return result;
    }

    public override ProgrammingLanguage Language
    {
        get
        {
            return base.Language;
        }
        set
        {
            // The language of a class block cannot be changed; any assignment throws.
            throw new NotSupportedException();
        }
    }

    public override IBaseLoadableBinary LoadableBinary
    {
        get
        {
            // Only looks up an existing binary and never creates one; a null result is looked up
            // again on the next read.
            return m_PlusLoadableBinary ?? (m_PlusLoadableBinary = PlusLoadableBinary.GetExistingLoadableBinary(this));
        }
    }

    public override IBaseLoadableBinary GetOrCreateLoadableBinary()
    {
        // The binary is rebuilt when none is cached or the cached one reports IsValid as false.
        if (m_PlusLoadableBinary == null || !m_PlusLoadableBinary.IsValid)
        {
            m_PlusLoadableBinary = PlusLoadableBinary.GetOrCreateLoadableBinary(this, true);
        }
        return m_PlusLoadableBinary;
    }

    protected override OpenModeProviderBase CreateOpenModeProvider()
    {
        IIdentConsistencyManager service = BlockWorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);
        // The ident consistency manager is loaded by its DLC id, and the open mode is cached
        // across open modes.
        return new ClassBlockOpenModeProvider<ClassBlock>(this, OpenModeCaching.CrossOpenMode, service, (ISupportState)this);
    }

    protected override void InitializePropertyAdapterDictionaryIfRequired()
    {
        // Created once; later calls keep the existing dictionary.
        if (PropertyAdapterDictionary == null)
        {
            PropertyAdapterDictionary = new PropertyAdapterDictionaryClassBlock(this, null);
        }
    }

    protected override LanguageServiceContainer CreateLanguageServiceContainer()
    {
        return new LanguageServiceContainer("ClassBlock");
    }

    protected override void DoOpen()
    {
        // DoClose undoes these four steps in the same order.
        RegisterIdentManager();
        SubscribeBlockChangeReadNotification();
        SubscribeBlockChangeUpdateNotification();
        SubscribeCoreObjectEvents();
    }

    protected override void DoClose()
    {
        UnregisterIdentManager();
        UnsubscribeBlockChangeReadNotification();
        UnsubscribeBlockChangeUpdateNotification();
        UnsubscribeCoreObjectEvents();
    }

    protected override void ResetLoadableBinary()
    {
        m_PlusLoadableBinary = null;
    }

    private void UnsubscribeClassBlockChangeReadNotification()
    {
        if (m_ClassBlockChangeReadSubscription != null)
        {
            m_ClassBlockChangeReadSubscription.Dispose();
            m_ClassBlockChangeReadSubscription = null;
        }
    }

    private void OnMethodBlockAdded()
    {
        UpdateCompileStatus();
    }

    private void OnMethodBlockRemoved()
    {
        UpdateCompileStatus();
    }

    private void UpdateCompileStatus()
    {
        // Only a Compiled block is downgraded; every other state is left as it is.
        if (CurrentChangeState == ChangeState.Compiled)
        {
            CurrentChangeState = ChangeState.ePartiallyCompiled;
        }
    }

    IPropertyAdapter IPropertyContainerExtender.this[string name]
    {
        get
        {
            // The property adapter dictionary must exist before the container is indexed; the
            // forwarder indexer below does the same.
            InitializePropertyAdapterDictionaryIfRequired();
            return ((IPropertyContainer)IecplPropertyContainer)[name];
        }
    }

    IList<string> IPropertyContainerExtender.Properties => ((IPropertyContainer)IecplPropertyContainer).Properties;

    event EventHandler IPropertyContainerExtender.ObjectChanged
    {
        add
        {
            // Null handlers and handlers already in the invocation list are ignored, so
            // subscribing the same delegate twice still raises it once.
            if (value != null)
            {
                Delegate[] invocationList;
                if (ExtenderObjectChangedHandler != null && (invocationList = ExtenderObjectChangedHandler.GetInvocationList()) != null && Array.IndexOf(invocationList, value) >= 0)
                {
                    return;
                }
                ExtenderObjectChangedHandler = (EventHandler)Delegate.Combine(ExtenderObjectChangedHandler, value);
            }
        }
        remove
        {
            // Removing null is ignored; removing a handler that is not subscribed leaves the list
            // unchanged.
            if (value != null)
            {
                ExtenderObjectChangedHandler = (EventHandler)Delegate.Remove(ExtenderObjectChangedHandler, value);
            }
        }
    }

    IPropertyAdapter IPropertyContainerForwarder.this[string name]
    {
        get
        {
            InitializePropertyAdapterDictionaryIfRequired();
            return ((IPropertyContainer)IecplPropertyContainer)[name];
        }
    }

    IList<string> IPropertyContainerForwarder.Properties => ((IPropertyContainer)IecplPropertyContainer).Properties;

    event EventHandler IPropertyContainerForwarder.ObjectChanged
    {
        add
        {
            // Same duplicate check as the extender event, applied to the forwarder handler list.
            if (value != null)
            {
                Delegate[] invocationList;
                if (ForwarderObjectChangedHandler != null && (invocationList = ForwarderObjectChangedHandler.GetInvocationList()) != null && Array.IndexOf(invocationList, value) >= 0)
                {
                    return;
                }
                ForwarderObjectChangedHandler = (EventHandler)Delegate.Combine(ForwarderObjectChangedHandler, value);
            }
        }
        remove
        {
            if (value != null)
            {
                ForwarderObjectChangedHandler = (EventHandler)Delegate.Remove(ForwarderObjectChangedHandler, value);
            }
        }
    }
    protected override void OnCreate(object customInitializer)
    {
        base.OnCreate(customInitializer);
        // The load type is set after base creation has finished.
        LoadObject.LoadType = "CLASSBLOCK";
    }

    protected override void FireWriteNotification(IAttributeChange attributeChange)
    {
        if (attributeChange == null)
        {
            throw new ArgumentNullException("attributeChange");
        }
        TimestampType kind;
        // A name change marks the block name as modified, notifies the interface, and fires with a
        // Symbol timestamp; every other attribute is handled by the base implementation alone.
        if (attributeChange.AttributeName == "Name")
        {
            SetBlockNameModified();
            BlockInterface.NotifyNameChanged(false);
            kind = TimestampType.Symbol;
        }
        else
        {
            base.FireWriteNotification(attributeChange);
            return;
        }
        FireWriteNotification(attributeChange, kind);
    }
    public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
    {
        // In the POU document context, initialization from the initializer is skipped.
        if (GlobalContext.CurrentContext == BlockEditorContextKind.PouDocument) {
            return;
        }
        this.InitializeObjectFromInitializer(obj, initParams);
    }
}
