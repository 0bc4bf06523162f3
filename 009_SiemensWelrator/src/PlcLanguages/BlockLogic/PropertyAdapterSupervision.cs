using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DataExchange.Export;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.TIA.Impl.Attributes.PropertyAdapters;
using Siemens.Welrator.Lang.Openness.ProDiag;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using PropertiesNames = Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Dynamic attribute for the supervision
    /// </summary>
    internal sealed class PropertyAdapterSupervision : IPropertyAdapter, IDynamicAttribute, IAttributeDataExchangeService, IDataExchangeTypeConverter
    {
        private IIECPLObject m_IECPLObject;

        private IIECPLObject IECPLObject
        {
            // The owner's IECPL object is looked up on first use and cached; a null result is not
            // cached, so the lookup repeats on each access until it returns a value.
            get { return m_IECPLObject ?? (m_IECPLObject = IecplUtilities.GetIECPLObject(m_PropertyOwner)); }
        }

        private IWorkingContext WorkingContext
        {
            get { return m_PropertyOwner.GetWorkingContext(); }
        }

        private bool IsEngineeringStateInImportMode
        {
            get
            {
                // A new engineering state is created on every read, so the answer always reflects
                // the current mode. Import counts only when both external application mode and
                // import mode are set.
                IEngineeringState engineeringState = StateFactory.CreateEngineeringStateInstance(WorkingContext, true);
                return engineeringState.ExternalApplicationMode && engineeringState.ImportMode;
            }
        }


        private TypeConverter m_TypeConverter;

        /// <summary>
        /// This short name is the only one for which the value is read or written. The two prefixed
        /// names below are matched only by IsDynamicAttribute, Name and WritePublicationProvider.
        /// </summary>
        private const string PropertyNameSupervisions = "Supervisions";
        private const string PropertyNameBlockSupervisions = "PlcLanguages.BlockLogic.Block.Supervisions";
        private const string PropertyNamePLCDatatypeSupervisions = "PlcLanguages.BlockLogic.PLCDatatype.Supervisions";

        private readonly ICoreObject m_PropertyOwner;
        private readonly IOpnsSupervisionHandlingFactory m_OpnsSupervisionHandlingFactory;
        private readonly string m_PropertyName;
        private readonly string m_AccessPrefix;


        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterSupervision" /> class.
        /// </summary>
        /// <param name="propertyOwner">The property owner.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="opnsSupervisionHandlingFactory">instance of this property adpater creates its own OpnsSupervisionHandler</param>
        /// <exception cref="ArgumentNullException">propertyOwner</exception>
        public PropertyAdapterSupervision(ICoreObject propertyOwner, string attributeName, IOpnsSupervisionHandlingFactory opnsSupervisionHandlingFactory)
        {
            if (propertyOwner == null)
                throw new ArgumentNullException("propertyOwner");

            if (opnsSupervisionHandlingFactory == null)
                throw new ArgumentNullException("opnsSupervisionHandlingFactory");

            m_PropertyOwner = propertyOwner;
            m_PropertyName = attributeName;
            m_OpnsSupervisionHandlingFactory = opnsSupervisionHandlingFactory;
            // The prefix is fixed here from the block type at construction and is not updated
            // afterwards. A UDT gets the PLCDatatype prefix and every other block type gets the
            // Block prefix.
            var iecPLObject = IecplUtilities.GetIECPLObject(propertyOwner);

            // This dereferences the looked-up object without a null check, unlike the IECPLObject
            // getter, which tolerates null.
            if (iecPLObject.Blocktype == BlockClass.UDT)
                m_AccessPrefix = "PlcLanguages.BlockLogic.PLCDatatype";
            else
                m_AccessPrefix = "PlcLanguages.BlockLogic.Block";

        }

        /// <summary>
        /// Gets a value indicating whether the property is browsable.
        /// </summary>
        public bool Browsable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="PropertyAdapterSupervision"/> is enable.
        /// </summary>
        /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
        public bool Enable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <returns>
        /// The name of the property in the property grid.
        /// </returns>
        public string PropertyName
        {
            get { return m_PropertyName; }
        }

        /// <summary>
        /// Gets the property owner.
        /// </summary>
        /// <returns>
        /// The object to which this property belongs.
        /// </returns>
        public object PropertyOwner
        {
            get { return m_PropertyOwner; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <returns>
        /// The <see cref="Type">type</see> of this property.
        /// </returns>
        public Type PropertyType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the type converter.
        /// </summary>
        /// <value>The type converter.</value>
        public TypeConverter TypeConverter
        {
            get { return TypeDescriptor.GetConverter(this.PropertyType); }
        }

        /// <summary>
        /// Gets the type editor.
        /// </summary>
        /// <value>The type editor.</value>
        public object TypeEditor
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets the property's value.
        /// </summary>
        /// <exception cref="NotSupportedException">Unsupported block type.</exception>
        public object PropertyValue
        {
            get
            {
                // Returns null rather than throwing when the owner has no IECPL object or the
                // adapter was created for a name other than "Supervisions".
                if (IECPLObject == null)
                    return null;

                if (m_PropertyName != PropertyNameSupervisions)
                    return null;

                ((IDynamicAttribute)this).SetTypeConverter(new RawXmlConverter());

                // A new supervision handler is created for every read and every write; none is
                // kept on the adapter.
                var opnsSupervisionHandling = m_OpnsSupervisionHandlingFactory.CreateOpnsSupervisionHandling(m_PropertyOwner);

                switch (IECPLObject.Blocktype)
                {
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT:
                        return opnsSupervisionHandling.GetUdtTypeSupervisions(m_PropertyOwner);
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB:
                        // The FB branch passes the CoreObject of the IECPL object, while the UDT
                        // branch and the setter pass the property owner itself.
                        return opnsSupervisionHandling.GetBlockTypeSupervisions(((IBusinessLogicObject)IECPLObject).CoreObject);
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB:
                        if (FeatureProDiag.IsInstSupervisionRecreationEnabled())
                        {
                            return opnsSupervisionHandling.GetInstanceSupervisions((IDataBlock)(IECPLObject));
                        }

                        // Without instance supervision recreation a DB falls through to the
                        // NotSupportedException below, just like any other block type.
                        break;
                }

                throw new NotSupportedException(string.Format("Unsupported block type {0}.", IECPLObject.Blocktype));
            }
            set
            {
                // Writes to any other name are ignored silently. Reads of those names return null.
                if (m_PropertyName != PropertyNameSupervisions)
                    return;

                var opnsSupervisionHandling = m_OpnsSupervisionHandlingFactory.CreateOpnsSupervisionHandling(m_PropertyOwner);

                switch (IECPLObject.Blocktype)
                {
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT:
                        opnsSupervisionHandling.SetUDtTypeSupervisions(m_PropertyOwner, value);
                        break;
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB:
                        opnsSupervisionHandling.SetBlockTypeSupervisions(m_PropertyOwner, value);
                        break;
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB:
                        if (FeatureProDiag.IsInstSupervisionRecreationEnabled())
                        {
                            // Instance supervisions on a DB are not written directly here. They
                            // are handed to the handler to import on the finalizer.
                            opnsSupervisionHandling.SetInstanceSupervisionsToImportOnFinalizer(m_PropertyOwner, value);
                            break;
                        }
                        else
                        {
                            throw new NotSupportedException(string.Format("Unsupported block type {0}.", IECPLObject.Blocktype));
                        }
                    default:
                        {
                            throw new NotSupportedException(string.Format("Unsupported block type {0}.", IECPLObject.Blocktype));
                        }
                }
            }
        }

        /// <summary>
        /// Sets the value without command.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValueWithoutCommand(object value)
        {
            PropertyValue = value;
        }

        /// <summary>
        /// Determines whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool ReadOnly
        {
            get
            {
                if (m_PropertyName == PropertyNameSupervisions)
                {
                    // This mirrors the setter: only FB and UDT, plus DB when recreation is
                    // enabled, are writable, and only under the "Supervisions" name. Everything
                    // else reports read-only.
                    if (IECPLObject.Blocktype == BlockClass.FB ||
                        IECPLObject.Blocktype == BlockClass.UDT)
                        return false;

                    if (FeatureProDiag.IsInstSupervisionRecreationEnabled() && IECPLObject.Blocktype == BlockClass.DB)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Property changes are never raised; handlers are accepted and discarded.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        #region Implementation of IDynamicAttribute

        /// <summary>
        /// Gets the access prefix.
        /// </summary>
        /// <value>Access prefix</value>
        public string DynamicAttributeNameWithPrefix
        {
            get
            {
                // For example, a UDT with the name "Supervisions" gives
                // "PlcLanguages.BlockLogic.PLCDatatype.Supervisions". That is exactly the name
                // IsDynamicAttribute accepts.
                return m_AccessPrefix + '.' + m_PropertyName;
            }
        }

        /// <summary>
        /// Gets the list of simple types.
        /// </summary>
        /// <value>List of simple types.</value>
        IEnumerable<Type> ISimpleTypes.SimpleTypes
        {
            get
            {
                return new[] { PropertyType };
            }
        }

        /// <summary>
        /// Gets the name of the property adapter.
        /// </summary>
        /// <value>Name of the property adapter.</value>
        string IAttributePropertyAdapter.PropertyAdapterName
        {
            get
            {
                return DynamicAttributeNameWithPrefix;
            }
        }

        /// <summary>
        /// Determines whether the specified value is dynamic attribute.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <returns><c>true</c> if valid; <c>false</c> if not.</returns>
        bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
        {
            // The attribute exists only for the two fully prefixed names, when ProDiag is
            // available on the target and the block type qualifies.
            if ((attributeName == PropertyNameBlockSupervisions || attributeName == PropertyNamePLCDatatypeSupervisions)
                && OpnsSupervisionHandling.IsProDiagAvailableOnTarget(m_PropertyOwner)
                && IsValidBlockTypeForDynamicAttribute())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the block type of this property adapter is valid for dynamic attribute
        /// </summary>
        private bool IsValidBlockTypeForDynamicAttribute()
        {
            bool isRedundantInstanceDb = false;
            if (FeatureProDiag.IsInstSupervisionRecreationEnabled())
            {
                // With recreation enabled, every DB qualifies. Without it, only redundant instance
                // DBs do.
                isRedundantInstanceDb = IECPLObject.Blocktype == BlockClass.DB;
            }
            else
            {
                isRedundantInstanceDb = IECPLObject.Blocktype == BlockClass.DB && ((IDataBlock)(IECPLObject)).DatablockType.Type == DatablockType.RedundantInstanceDB;
            }

            if ((IECPLObject.Blocktype == BlockClass.FB
                || IECPLObject.Blocktype == BlockClass.UDT) || isRedundantInstanceDb)
            {
                // During import the attribute must exist before any supervisions do, so the
                // existence checks below are skipped.
                if (IsEngineeringStateInImportMode)
                    return true;

                var opnsSupervisionHandling = m_OpnsSupervisionHandlingFactory.CreateOpnsSupervisionHandling(m_PropertyOwner);

                if (IECPLObject.Blocktype == BlockClass.FB && opnsSupervisionHandling.HasBlockTypeSupervisions(m_PropertyOwner)
                    || (IECPLObject.Blocktype == BlockClass.UDT && opnsSupervisionHandling.HasUdtTypeSupervision(m_PropertyOwner)))
                {
                    return true;
                }

                // This check can be reached only when isRedundantInstanceDb is true, which means
                // the block is a DB.
                if (IECPLObject.Blocktype == BlockClass.DB && opnsSupervisionHandling.HasInstanceSupervisions((IDataBlock)IECPLObject))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the type converter.
        /// </summary>
        /// <param name="typeConverter">The type converter.</param>
        void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
        {
            m_TypeConverter = typeConverter;
        }
        #endregion

        #region IAttributeSimple Members

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string IAttribute.Name
        {
            get
            {
                if (m_PropertyName == PropertyNameBlockSupervisions
                    || m_PropertyName == PropertyNamePLCDatatypeSupervisions
                    || m_PropertyName == PropertyNameSupervisions)
                {
                    return PropertyNameSupervisions;
                }
                
                // Unrecognized names get an empty attribute name.
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the read access strategy provider.
        /// </summary>
        /// <value>
        /// The read access.
        /// </value>
        IPublicationProvider IAttributeReadAccess.ReadPublicationProvider
        {
            // Reading is always published for data exchange, whatever the name. Writing is limited
            // to the supervision names through SystemDataExchange.
            get { return PublicationProvider.PublishedDataExchange; }
        }

        /// <summary>
        /// Gets the write access strategy provider.
        /// </summary>
        /// <value>
        /// The write access.
        /// </value>
        IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
        {
            get
            {
                if (m_PropertyName == PropertyNameBlockSupervisions
                    || m_PropertyName == PropertyNamePLCDatatypeSupervisions
                    || m_PropertyName == PropertyNameSupervisions)
                    return PublicationProvider.SystemDataExchange;

                return PublicationProvider.None;
            }
        }

        #endregion

        #region Implementation of IAttributeServiceProvier

        /// <summary>
        /// Gets the service. See Details <see cref="Siemens.Automation.Openness.ObjectModel.IAttributeServiceProvider"/>.
        /// </summary>
        /// <returns>
        /// Returns service object. Or <c>null</c> if no service found.
        /// </returns>
        T IAttributeServiceProvider.GetService<T>()
        {
            // Any interface this adapter implements is returned as itself. Any other type throws
            // instead of returning null, as the summary says it would.
            var serviceObject = this as T;

            if (serviceObject == null)
                throw new NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));

            return serviceObject;
        }

        #region Implementation of IAttributeDataExchangeService

        /// <summary>
        /// Gets the access type.
        /// </summary>
        DataExchangeAttributeAccess IAttributeDataExchangeService.Access
        {
            // Follows ReadOnly, so the block type and feature toggle rules apply here as well.
            get { return ReadOnly ? DataExchangeAttributeAccess.ReadOnly : DataExchangeAttributeAccess.ReadWrite; }
        }

        /// <summary>
        /// Implementation of IDataExchangeTypeConverter
        /// </summary>
        TypeConverter IDataExchangeTypeConverter.TypeConverter
        {
            get { return m_TypeConverter; }
        }

        #endregion

        #endregion

        #region Implementation of IServiceProvider
        /// <summary>Gets the service object of the specified type.</summary>
        /// <returns>A service object of type <paramref name="serviceType" />.-or- null if there is no service object of type <paramref name="serviceType" />.</returns>
        /// <param name="serviceType">An object that specifies the type of service object to get. </param>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
                return this;

            return null;
        }
        #endregion
    }
}
