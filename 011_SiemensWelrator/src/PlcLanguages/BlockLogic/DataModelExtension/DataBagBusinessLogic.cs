/*
 * Attaches business logic to data-bag core objects: compile-unit hosts, compile-unit bags, block
 * and type bags, and the core DataBagBusinessLogic. The bag wrappers take their plugin metadata
 * from an IExtensionDataBag they get from their core object, while DataBagBusinessLogic reads it
 * lazily from attribute sets. Each object is found through IServiceProvider.GetService, which
 * compares the requested type in a fixed order and either returns itself, builds a serializer or
 * falls through to a base or null. Edits made through the nested full-access class call a signal
 * action, which is passed on from the host-services object. Factories build these objects from a
 * core object and a service cookie.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension
{
    /// <summary>
    /// Host for compile-unit data bags. The base class manages the bags over the relation passed in
    /// the constructor, and this class supplies bag creation, service lookup and the timestamps of
    /// the owning object.
    /// </summary>
    internal class CompileUnitDataBagHostBusinessLogic : DataBagCommonHost<ICompileUnitDataBag>, ICompileUnitDataBagHost, ICompileUnitDataBags, IDataBags<ICompileUnitDataBag>, IServiceProvider
    {
        /// <summary>
        /// Parent of the host's core object, read once in the constructor and used only to reach
        /// IECPL timestamps.
        /// </summary>
        private readonly ICoreObject compileUnitOwner;

        protected override ICompileUnitDataBag CreateDataBagInstance(ICoreContext context, ICoreObject parent, CreateParams createParams)
        {
            // Creates the standard data-bag core object under the given parent with the caller's
            // create parameters.
            ICoreObject coreObject = StandardCompileUnitDataBagData.CreateInstance(context, parent, createParams);
            // Asks the new core object for its ICompileUnitDataBag service.
            // CompileUnitDataBagBusinessLogic, for example, answers that request with itself. The
            // cast requires the core object to implement IServiceProvider.
            return (ICompileUnitDataBag)((IServiceProvider)coreObject).GetService(typeof(ICompileUnitDataBag));
        }

        /// <summary>
        /// Both host interfaces resolve to this instance, and the serializer is built new on each
        /// request. Every other type is passed to the base lookup.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ICompileUnitDataBags))
            {
                return this;
            }
            if (serviceType == typeof(ICompileUnitDataBagHost))
            {
                return this;
            }
            if (serviceType == typeof(IDataBagHostSerializer))
            {
                return new IFRProviders.DataBagHostSerializer<ICompileUnitDataBag>(this);
            }
            return base.GetService(serviceType);
        }

        protected override IIECPLTimeStamps GetTimeStamps()
        {
            // Gives null instead of throwing when the owner has no IECPL object, so callers must
            // accept a missing timestamp interface.
            return IecplUtilities.GetIECPLObject(compileUnitOwner)?.TimeStamps;
        }

        /// <summary>
        /// The CompileUnitExtensionDataBags relation passed to the base selects which linked
        /// objects count as this host's bags.
        /// </summary>
        internal CompileUnitDataBagHostBusinessLogic(ICoreObject coreObject, int serviceCookie)
            : base(coreObject, serviceCookie, CompileUnitDataBagBaseData.InRelations.CompileUnitExtensionDataBags)
        {
            compileUnitOwner = coreObject.GetParent();
        }
    }

    /// <summary>
    /// Base for block and type data-bag logic. The extension-data-bag properties forward to the
    /// IExtensionDataBag that the core object provides, and derived classes add services through
    /// the virtual GetService.
    /// </summary>
    internal abstract class BlockAndTypeDataBagBusinessLogicBase : IExtensionDataBag, IServiceProvider, IBusinessLogicObject, IBusinessLogicNotification
    {
        private readonly ICoreObject coreObject;

        private readonly int m_ServiceCookie;

        private readonly IExtensionDataBag m_ExtensionDataBag;

        /// <summary>
        /// Through this interface the core object can only be read. Setting it throws
        /// NotSupportedException.
        /// </summary>
        ICoreObject IBusinessLogicObject.CoreObject
        {
            get
            {
                return coreObject;
            }
            set
            {
                throw new NotSupportedException("The property must not be set!");
            }
        }

        /// <summary>
        /// Model-change notifications are accepted and ignored.
        /// </summary>
        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
        }

        /// <summary>
        /// Plugin id and the other metadata below forward unchanged to the bag fetched in the
        /// constructor.
        /// </summary>
        Guid IExtensionDataBag.PluginId => m_ExtensionDataBag.PluginId;

        string IExtensionDataBag.PluginName => m_ExtensionDataBag.PluginName;

        string IExtensionDataBag.PluginPackage => m_ExtensionDataBag.PluginPackage;

        DataBagBehavior IExtensionDataBag.Behavior => m_ExtensionDataBag.Behavior;

        Guid IExtensionDataBag.SystemId => m_ExtensionDataBag.SystemId;

        IExtensionDataBagPlugin IExtensionDataBag.PluginInstance => m_ExtensionDataBag.PluginInstance;

        /// <summary>
        /// The three interfaces this object implements resolve to itself. A serializer is created
        /// per request using a facade built from the core object's working context, and every other
        /// type goes to the overridable GetService.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IBusinessLogicObject))
            {
                return this;
            }
            if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }
            if (serviceType == typeof(IExtensionDataBag))
            {
                return this;
            }
            if (serviceType == typeof(IDataBagSerializer))
            {
                IHwcnMethodFacade hwcnMethodFacade = HwcnMethodFacade.Create(CoreExtensions.GetWorkingContext(coreObject));
                return new IFRProviders.StandardDataBagSerializer(coreObject, hwcnMethodFacade);
            }
            return GetService(serviceType);
        }

        /// <summary>
        /// Extension point for derived classes. By default unknown services resolve to null.
        /// </summary>
        protected virtual object GetService(Type serviceType)
        {
            return null;
        }

        internal BlockAndTypeDataBagBusinessLogicBase(ICoreObject coreObject, int serviceCookie)
        {
            this.coreObject = coreObject;
            m_ServiceCookie = serviceCookie;
            // Fetched once during construction, so the core object must already provide
            // IExtensionDataBag at that point. The delegating properties depend on this reference.
            m_ExtensionDataBag = (IExtensionDataBag)((IServiceProvider)this.coreObject).GetService(typeof(IExtensionDataBag));
        }
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "StyleCop does not recognize partial classes.")]
    internal partial class DataBagBusinessLogic : IExtensionDataBag, IServiceProvider, IBusinessLogicObject, IBusinessLogicNotification
    {
        private readonly ICoreObject coreObject;

        private readonly int serviceCookie;

        /// <summary>
        /// Maps a plugin id to the factory that creates its plugin. The factory may be null for an
        /// unknown id.
        /// </summary>
        private readonly Func<Guid, IExtensionDataBagPluginFactory> pluginFactory;

        /// <summary>
        /// Cache for the description attribute set. It stays null until the first successful read.
        /// </summary>
        private IDataBagDescriptionData attributeSet;

        /// <summary>
        /// Plugin created on first access through PluginInstance.
        /// </summary>
        private IExtensionDataBagPlugin pluginInstance;

        private IExtensionDataBagHostServices dataBagHostServices;

        /// <summary>
        /// Cache for the nearest ancestor timestamps found by the parent walk.
        /// </summary>
        private IIECPLTimeStamps dataBagOwnerTimeStampsBackingField;

        /// <summary>
        /// Receiver for model-change notifications. When it is null, notifications are dropped.
        /// </summary>
        private Action<NotificationType, ModelChangeTypes, IModelChanges> modelChangeFullNotifySink;

        Guid IExtensionDataBag.PluginId => GetExtensionAttributeSet().PluginId;

        string IExtensionDataBag.PluginName => GetExtensionAttributeSet().PluginName;

        string IExtensionDataBag.PluginPackage => GetExtensionAttributeSet().PluginPackage;

        /// <summary>
        /// The attribute stores Behavior as a number, which is converted through long to the enum.
        /// </summary>
        DataBagBehavior IExtensionDataBag.Behavior => (DataBagBehavior)(long)GetExtensionAttributeSet().Behavior;

        Guid IExtensionDataBag.SystemId => GetExtensionAttributeSet().SystemId;

        /// <summary>
        /// The data bag's plugin: created on first use by the factory given for its plugin id, then kept.
        /// </summary>
        IExtensionDataBagPlugin IExtensionDataBag.PluginInstance
        {
            // If the factory is null, the null-conditional leaves pluginInstance null, so the next
            // access asks the factory again instead of caching the failure.
            get
            {
                if (pluginInstance == null)
                {
                    IExtensionDataBagPluginFactory factory = pluginFactory(((IExtensionDataBag)this).PluginId);
                    pluginInstance = factory?.CreateInstance(this, dataBagHostServices);
                }
                return pluginInstance;
            }
        }

        ICoreObject IBusinessLogicObject.CoreObject
        {
            get
            {
                return coreObject;
            }
            set
            {
                throw new NotSupportedException("The property must not be set!");
            }
        }

        /// <summary>
        /// Forwards each notification unchanged, but only while a sink is set.
        /// </summary>
        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (modelChangeFullNotifySink != null)
            {
                modelChangeFullNotifySink(notificationType, modelChangeTypes, modelChanges);
            }
        }

        /// <summary>
        /// Only the three implemented interfaces are offered here. No serializer is provided by
        /// this lookup.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IExtensionDataBag))
            {
                return this;
            }
            if (serviceType == typeof(IBusinessLogicObject))
            {
                return this;
            }
            if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Lazy read of the description attributes. A null result is not cached, so a later call
        /// retries GetAttributeSet.
        /// </summary>
        private IDataBagDescriptionData GetExtensionAttributeSet()
        {
            if (attributeSet != null)
            {
                return attributeSet;
            }
            attributeSet = (IDataBagDescriptionData)coreObject.GetAttributeSet(typeof(IDataBagDescriptionData));
            return attributeSet;
        }

        private void NotifyChange()
        {
            // A single timestamp feeds both the bag's LastModified and the owner's Unsafe stamp,
            // so the two values match exactly.
            DateTime dateTime2 = DateTimeExtensions.EnhancedUtcNow;
            IDataBagConsistencyData consistencyData = (IDataBagConsistencyData)coreObject.GetAttributeSet(typeof(IDataBagConsistencyData));
            consistencyData.LastModified = dateTime2;
            // Masked flag test, so a Behavior that combines NonSemanticObjectData with other flags
            // still updates the owner timestamp. Without that flag, only the bag's own
            // LastModified changes.
            if ((((IExtensionDataBag)this).Behavior & DataBagBehavior.NonSemanticObjectData) == DataBagBehavior.NonSemanticObjectData)
            {
                DataBagOwnerTimeStamps?.Set(Timestamps.Unsafe, dateTime2);
            }
        }

        private IIECPLTimeStamps DataBagOwnerTimeStamps
        {
            get
            {
                // Only a non-null result is kept, so when no ancestor has timestamps the parent
                // walk runs again on every access.
                if (dataBagOwnerTimeStampsBackingField == null)
                {
                    dataBagOwnerTimeStampsBackingField = GetTimeStampInterfaceFromDataBagParentHierarchy(coreObject);
                }
                return dataBagOwnerTimeStampsBackingField;
            }
        }

        /// <summary>
        /// Looks at the direct parent first, then climbs ancestor by ancestor and stops at the
        /// first IECPL object with timestamps. For example, for bag → block without IECPL data →
        /// compile unit, the walk returns the compile unit's timestamps. The result is null if the
        /// chain ends without a match.
        /// </summary>
        private static IIECPLTimeStamps GetTimeStampInterfaceFromDataBagParentHierarchy(ICoreObject dataBagCoreObject)
        {
            ICoreObject parent = dataBagCoreObject.GetParent();
            IIECPLTimeStamps iIECPLTimeStamps = IecplUtilities.GetIECPLObject(parent)?.TimeStamps;
            if (iIECPLTimeStamps == null)
            {
                while (parent != null)
                {
                    parent = parent.GetParent();
                    iIECPLTimeStamps = IecplUtilities.GetIECPLObject(parent)?.TimeStamps;
                    if (iIECPLTimeStamps != null)
                    {
                        break;
                    }
                }
            }
            return iIECPLTimeStamps;
        }

        /// <summary>
        /// Only stores its arguments. The attribute set, plugin and timestamps are all resolved
        /// lazily on first use.
        /// </summary>
        internal DataBagBusinessLogic(ICoreObject coreObject, int serviceCookie, Func<Guid, IExtensionDataBagPluginFactory> pluginFactory)
        {
            this.coreObject = coreObject;
            this.serviceCookie = serviceCookie;
            this.pluginFactory = pluginFactory;
        }

        /// <summary>
        /// Read and write access to the standard data-bag attributes and linked texts. Every setter
        /// writes first and then calls signalModification.
        /// </summary>
        private class StandardExtensionDataBagFullAccess : IExtensionDataBagFullAccess
        {
            private ICoreObject dataBagObject;

            private IStandardDataBagData standardDataBag;

            /// <summary>
            /// Change callback that the constructor requires to be non-null.
            /// </summary>
            private readonly Action signalModification;

            CoreBlob IExtensionDataBagFullAccess.Data
            {
                get { return standardDataBag.Data; }
                set
                {
                    standardDataBag.Data = value;
                    signalModification();
                }
            }

            CoreBlob IExtensionDataBagFullAccess.ExtensionData
            {
                get { return standardDataBag.ExtensionData; }
                set
                {
                    standardDataBag.ExtensionData = value;
                    signalModification();
                }
            }

            Signature IExtensionDataBagFullAccess.Signature
            {
                get
                {
                    // The 256-bit hash maps to a Signature fragment by fragment in order, and the
                    // setter reverses that mapping.
                    Hash256 hash = standardDataBag.Hash;
                    return new Signature(hash.Hash00, hash.Hash01, hash.Hash02, hash.Hash03);
                }
                set
                {
                    standardDataBag.Hash = new Hash256(value.Fragment1, value.Fragment2, value.Fragment3, value.Fragment4);
                    signalModification();
                }
            }

            ICoreText IExtensionDataBagFullAccess.GetLinkedText(uint index)
            {
                // Indices of 2^31 and above are rejected so the later int cast cannot go negative.
                // For example, 2147483648 throws, while 2147483647 passes this check.
                if (index >= 2147483648u)
                {
                    throw new ArgumentException("The value " + index.ToString(CultureInfo.InvariantCulture) + " is out of bounds!", "index");
                }
                // The using block disposes the linked-object collection before the method returns.
                using (ICoreObjectCollection objects = dataBagObject.GetLinkedObjects(ExtensionDataBagBaseData.DataBagCoreTexts))
                {
                    // An index that passes the range check but lies at or beyond the current count
                    // returns null instead of throwing.
                    if (index >= objects.Count)
                    {
                        return null;
                    }
                    return (ICoreText)objects[(int)index];
                }
            }

            void IExtensionDataBagFullAccess.DeleteLinkedText(uint index)
            {
                // Same bound as GetLinkedText, so that the cast to int stays non-negative.
                if (index >= 2147483648u)
                {
                    throw new ArgumentException("The value " + index.ToString(CultureInfo.InvariantCulture) + " is out of bounds!", "index");
                }
                ICoreObject coreObject = null;
                using (ICoreObjectCollection objects = dataBagObject.GetLinkedObjects(ExtensionDataBagBaseData.DataBagCoreTexts))
                {
                    coreObject = objects[(int)index];
                }
                // Deletes and signals only for a live object, so deleting an already-deleted text
                // leaves the signal untouched.
                if (coreObject != null && !coreObject.IsDeleted)
                {
                    coreObject.Delete();
                    signalModification();
                }
            }

            /// <summary>
            /// Creates a categorized text from a category type name, links it to the bag and
            /// returns the link index.
            /// </summary>
            uint IExtensionDataBagFullAccess.CreateLinkedText(string categoryFullTypeName, out ICoreText createdText)
            {
                try
                {
                    createdText = CommentUtilities.CreateCategorizedCoreText(dataBagObject, false, ExtensionDataBagBaseData.DataBagCoreTexts, categoryFullTypeName);
                    return AddLinkedText(createdText);
                }
                finally
                {
                    // The signal runs in finally, so it fires even when creating or linking the
                    // text throws.
                    signalModification();
                }
            }

            /// <summary>
            /// Same as the overload above, but takes the category as a core object. It also signals
            /// in finally, whether or not creation succeeds.
            /// </summary>
            uint IExtensionDataBagFullAccess.CreateLinkedText(ICoreObject category, out ICoreText createdText)
            {
                try
                {
                    return CreateLinkedText(category, out createdText);
                }
                finally
                {
                    signalModification();
                }
            }

            /// <summary>
            /// Shared creation path that does not signal on its own. Its callers signal.
            /// </summary>
            private uint CreateLinkedText(ICoreObject category, out ICoreText createdText)
            {
                createdText = CommentUtilities.CreateCategorizedCoreText(dataBagObject, category, ExtensionDataBagBaseData.DataBagCoreTexts);
                return AddLinkedText(createdText);
            }

            private uint AddLinkedText(ICoreText coreText)
            {
                // AddLink's int link index is returned as uint to match the interface.
                return (uint)dataBagObject.AddLink(ExtensionDataBagBaseData.DataBagCoreTexts, (ICoreObject)coreText);
            }

            internal StandardExtensionDataBagFullAccess(ICoreObject dataBagObject, Action signalModification)
            {
                // The checks reject a null or already-deleted bag and a null callback before any
                // attribute set is read.
                if (dataBagObject == null)
                {
                    throw new ArgumentNullException("dataBagObject");
                }
                if (dataBagObject.IsDeleted)
                {
                    throw new ArgumentException("The passedd data-bag is deleted already!");
                }
                if (signalModification == null)
                {
                    throw new ArgumentNullException("signalModification");
                }
                this.dataBagObject = dataBagObject;
                // Read once here. Every later Data, ExtensionData and Hash access goes through
                // this cached attribute set.
                standardDataBag = (IStandardDataBagData)this.dataBagObject.GetAttributeSet(typeof(IStandardDataBagData), false);
                this.signalModification = signalModification;
            }
        }

        /// <summary>
        /// Host services handed to a plugin. They expose full access only through GetService, and
        /// modifications travel from full access to NotifyChange to notifyDataModification.
        /// </summary>
        private class ExtensionDataBagHostServices : IExtensionDataBagHostServices, IServiceProvider
        {
            private readonly ICoreObject coreObject;

            private readonly StandardExtensionDataBagFullAccess dataBagFullAccess;

            private readonly Action notifyDataModification;

            /// <summary>
            /// Only IExtensionDataBagFullAccess is offered, and it is the same instance on every
            /// call. Any other type yields null.
            /// </summary>
            object IServiceProvider.GetService(Type serviceType)
            {
                if (serviceType == typeof(IExtensionDataBagFullAccess))
                {
                    return dataBagFullAccess;
                }
                return null;
            }

            private void NotifyChange()
            {
                notifyDataModification();
            }

            internal ExtensionDataBagHostServices(ICoreObject coreObject, Action notifyDataModification)
            {
                this.coreObject = coreObject;
                this.notifyDataModification = notifyDataModification;
                // Built in the constructor with this object's NotifyChange, so the full-access
                // object and the host services share one modification path.
                dataBagFullAccess = new StandardExtensionDataBagFullAccess(this.coreObject, NotifyChange);
            }
        }

        /// <summary>
        /// Wrapper that shows another bag's metadata and plugin but offers only its serializer
        /// service. The business-logic interfaces of the wrapped object cannot be reached through
        /// it.
        /// </summary>
        private class ExtensionDataBagCapsule : IExtensionDataBag, IServiceProvider
        {
            private readonly IExtensionDataBag outerExtensionDataBag;

            Guid IExtensionDataBag.PluginId => outerExtensionDataBag.PluginId;

            string IExtensionDataBag.PluginName => outerExtensionDataBag.PluginName;

            string IExtensionDataBag.PluginPackage => outerExtensionDataBag.PluginPackage;

            DataBagBehavior IExtensionDataBag.Behavior => outerExtensionDataBag.Behavior;

            Guid IExtensionDataBag.SystemId => outerExtensionDataBag.SystemId;

            IExtensionDataBagPlugin IExtensionDataBag.PluginInstance => outerExtensionDataBag.PluginInstance;

            object IServiceProvider.GetService(Type serviceType)
            {
                // The serializer request is forwarded to the wrapped bag, and every other service
                // type returns null.
                if (serviceType == typeof(IDataBagSerializer))
                {
                    return ((IServiceProvider)outerExtensionDataBag).GetService(serviceType);
                }
                return null;
            }

            internal ExtensionDataBagCapsule(IExtensionDataBag outerExtensionDataBag)
            {
                this.outerExtensionDataBag = outerExtensionDataBag;
            }
        }
    }

    internal sealed class CodeBlockDataBagBusinessLogicFactory : BusinessLogicDlc
    {
        /// <summary>
        /// Rejects a null core object and produces no business logic for a deleted one.
        /// </summary>
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (coreObject.IsDeleted)
            {
                return null;
            }
            return new CodeBlockDataBagBusinessLogic(coreObject, serviceCookie);
        }
    }

    /// <summary>
    /// Business logic for a single compile-unit data bag. The metadata forwards to the core
    /// object's IExtensionDataBag, and model changes are ignored.
    /// </summary>
    internal class CompileUnitDataBagBusinessLogic : ICompileUnitDataBag, IExtensionDataBag, IServiceProvider, IBusinessLogicObject, IBusinessLogicNotification
    {
        private readonly ICoreObject m_CoreObject;

        private readonly int m_ServiceCookie;

        private readonly IExtensionDataBag m_ExtensionDataBag;

        Guid IExtensionDataBag.PluginId => m_ExtensionDataBag.PluginId;

        string IExtensionDataBag.PluginName => m_ExtensionDataBag.PluginName;

        string IExtensionDataBag.PluginPackage => m_ExtensionDataBag.PluginPackage;

        DataBagBehavior IExtensionDataBag.Behavior => m_ExtensionDataBag.Behavior;

        Guid IExtensionDataBag.SystemId => m_ExtensionDataBag.SystemId;

        IExtensionDataBagPlugin IExtensionDataBag.PluginInstance => m_ExtensionDataBag.PluginInstance;

        ICoreObject IBusinessLogicObject.CoreObject
        {
            get
            {
                return m_CoreObject;
            }
            set
            {
                throw new NotSupportedException("The property must not be set!");
            }
        }

        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
        }

        /// <summary>
        /// Answers itself for ICompileUnitDataBag and the business-logic interfaces, and builds a
        /// fresh serializer for IDataBagSerializer. All other types, including IExtensionDataBag,
        /// return null here.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(ICompileUnitDataBag))
            {
                return this;
            }
            if (serviceType == typeof(IBusinessLogicObject))
            {
                return this;
            }
            if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }
            if (serviceType == typeof(IDataBagSerializer))
            {
                IHwcnMethodFacade hwcnMethodFacade = HwcnMethodFacade.Create(CoreExtensions.GetWorkingContext(m_CoreObject));
                return new IFRProviders.StandardDataBagSerializer(m_CoreObject, hwcnMethodFacade);
            }
            return null;
        }

        internal CompileUnitDataBagBusinessLogic(ICoreObject coreObject, int serviceCookie)
        {
            m_CoreObject = coreObject;
            m_ServiceCookie = serviceCookie;
            // Resolved once in the constructor, so the core object must already provide
            // IExtensionDataBag when this object is created.
            m_ExtensionDataBag = (IExtensionDataBag)((IServiceProvider)m_CoreObject).GetService(typeof(IExtensionDataBag));
        }
    }

    internal class CompileUnitDataBagBusinessLogicFactory : DlcBase, IBusinessLogicObjectFactory
    {
        /// <summary>
        /// Creates the compile-unit bag logic directly, without the null or deleted checks that the
        /// other two factories make.
        /// </summary>
        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            return new CompileUnitDataBagBusinessLogic(coreObject, serviceCookie);
        }
    }

    internal sealed class CompileUnitDataBagHostBusinessLogicFactory : BusinessLogicDlc
    {
        /// <summary>
        /// Same guards as the code-block factory: a null core object throws, and a deleted one
        /// yields null instead of a host.
        /// </summary>
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (coreObject.IsDeleted)
            {
                return null;
            }
            return new CompileUnitDataBagHostBusinessLogic(coreObject, serviceCookie);
        }
    }
}
