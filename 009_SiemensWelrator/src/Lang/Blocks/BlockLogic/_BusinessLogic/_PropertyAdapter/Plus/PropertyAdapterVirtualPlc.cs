/*
 * Exposes a code block's VirtualPlc flag as a read-only boolean property for property grids and
 * data exchange. The value is computed on each read from whether the owning core object carries an
 * additional binary of kind VirtualPlc, and any write throws. One instance answers for every
 * service it offers: GetService returns itself for the three supported interfaces, the generic
 * attribute GetService returns itself cast to the requested type, and its TypeConverter is itself,
 * showing booleans as yes/no. Whether the attribute is dynamically present is decided per call
 * from the injected services: the engineering version must be at least V19_00, and the PLC must
 * support the VPLC binary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using IAttribute = Siemens.Automation.Openness.ObjectModel.IAttribute;
using PublicationProvider = Siemens.Welrator.PlcLanguages.BlockLogic.PublicationProvider;

namespace Siemens.Welrator.Lang.Blocks.BlockLogic._BusinessLogic._PropertyAdapter.Plus
{
    /// <summary>
    /// Property Adapter for VPLC
    /// </summary>
    internal class PropertyAdapterVirtualPlc : PropertyAdapterCommonBase, IPropertyAdapterExtend,
        ISimpleTypes, IAttribute, IAttributeServiceProvider, IAttributeDataExchangeService, IDataExchangeTypeConverter
    {
        #region Members

        /// <summary>
        /// Core object the property belongs to, taken once from the services in the constructor.
        /// </summary>
        readonly ICoreObject m_PropertyOwner;
        readonly string m_PropertyName;
        /// <summary>
        /// Converter handed in from outside by SetTypeConverter and returned only through the
        /// explicit IDataExchangeTypeConverter.TypeConverter; it stays null until set.
        /// </summary>
        TypeConverter m_TypeConverter;
        IIECPLObject m_IECPLObject;
        /// <summary>
        /// Backing delegate for PropertyChanged; the add accessor keeps each handler in it at most
        /// once.
        /// </summary>
        EventHandler<Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        string m_AccessPrefix;
        /// <summary>
        /// Lowest engineering version at which IsDynamicAttribute can return true.
        /// </summary>
        Version m_VersionVPlcWasAdded;

        private IIECPLObject IECPLObject
        {
            get
            {
                // Resolved on first use and cached; if GetIECPLObject yields null, the lookup runs
                // again on the next access.
                return m_IECPLObject ?? (m_IECPLObject = m_PropertyOwner.GetIECPLObject());
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Supplies the engineering version and the owner, so callers such as tests can pass their
        /// own values.
        /// </summary>
        internal interface IServices
        {
            Version GetCurrentEngineeringVersion();
            ICoreObject PropertyOwner { get; }
        }

        internal class Services : IServices
        {
            public Version GetCurrentEngineeringVersion()
            {
                // Falls back to ProjectVersionConstants.Current when there is no current
                // engineering version or its Version is null.
                return (EngineeringVersion.GetCurrentVersion())?.Version ?? ProjectVersionConstants.Current;
            }

            public ICoreObject PropertyOwner { get; }
            public Services(ICoreObject propertyOwner)
            {
                PropertyOwner = propertyOwner ?? throw new ArgumentNullException(nameof(propertyOwner));
            }
        }

        private readonly IServices m_Services;

        public PropertyAdapterVirtualPlc(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
            // The owner is read once, so a later change of services.PropertyOwner is not seen by
            // this adapter.
            m_PropertyOwner = m_Services.PropertyOwner;
            m_PropertyName = "VirtualPlc";
            // This default prefix can be replaced through AccessPrefix, which changes both
            // IsAccessValid and DynamicAttributeNameWithPrefix.
            m_AccessPrefix = "PlcLanguages.BlockLogic.CodeBlock";
            m_VersionVPlcWasAdded = ProjectVersionConstants.V19_00;
        }

        #endregion

        #region IPropertyAdapter

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        public bool Enable
        {
            get
            {
                return true;
            }
        }

        public string PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }

        public object PropertyOwner
        {
            get
            {
                return m_PropertyOwner;
            }
        }

        public Type PropertyType
        {
            get
            {
                return typeof(bool);
            }
        }

        public object PropertyValue
        {
            get
            {
                // Not cached, so every read reflects the binaries the owner has at that moment.
                return m_PropertyOwner.HasAdditionalBinary(PlusBinaryType.VirtualPlc);
            }
            set
            {
                // Always throws; SetValueWithoutCommand is the write path that does not throw.
                throw new NotSupportedException("VirtualPlc property is read only!");
            }
        }

        public bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        public TypeConverter TypeConverter
        {
            get
            {
                // The adapter is its own converter, so the ConvertTo override below is used for
                // display.
                return this;
            }
        }

        public object TypeEditor
        {
            get
            {
                return null;
            }
        }

        public event EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Array.IndexOf over the invocation list skips a delegate that is already
                // subscribed, so adding the same handler twice still calls it once per event.
                if (m_PropertyChanged == null ||
                    (Array.IndexOf(m_PropertyChanged.GetInvocationList(), value) < 0))
                {
                    m_PropertyChanged += value;
                }
            }
            remove
            {
                if (m_PropertyChanged != null)
                {
                    m_PropertyChanged -= value;
                }
            }
        }

        /// <summary>
        /// Ignores the value, matching the read-only property.
        /// </summary>
        public void SetValueWithoutCommand(object value)
        {
        }

        #endregion

        #region TypeConverter

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Yes/no conversion is done by ConvertBoolYesNo, which is given base.ConvertTo as the
            // fallback for other cases.
            return context.ConvertBoolYesNo(culture, value, destinationType, base.ConvertTo);
        }

        #endregion

        #region GetService
        public object GetService(Type serviceType)
        {
            // Each of the three supported service types is answered with this instance; any other
            // type gives null.
            if (serviceType == typeof(Siemens.Automation.Basics.DataBinding.IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(Siemens.Automation.Basics.DataBinding.IPropertyValidateValue))
            {
                return this;
            }
            if (serviceType == typeof(Siemens.Automation.Basics.DataBinding.IPropertyDefaultValue))
            {
                return this;
            }
            return null;
        }
        #endregion

        #region IPropertyAdapterExtend

        public Siemens.Automation.Basics.MultiLanguageString Caption
        {
            get
            {
                return new Siemens.Automation.Basics.MultiLanguageString("");
            }
        }

        public string AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }
            set
            {
                m_AccessPrefix = value;
            }
        }

        public void FirePropertyChangedEvent(Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (m_PropertyChanged != null)
            {
                // When called without arguments, subscribers receive
                // PropertyAdapterCommon.VisualizationChangedUpdateArgs.
                m_PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }
        #endregion

        #region IPropertyAccessPrefix

        public bool IsAccessValid(string accessPrefix)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (String.IsNullOrEmpty(accessPrefix))
            {
                throw new ArgumentNullException(nameof(accessPrefix));
            }
            // A match means string.CompareTo returns 0, a culture-sensitive comparison against the
            // current prefix.
            return m_AccessPrefix.CompareTo(accessPrefix) == 0;
        }

        #endregion

        #region IPropertyValidateValue

        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out Automation.CommonServices.IMessageCell message)
        {
            message = null;
            return true;
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
                                    CultureInfo cultureInfo, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // Every input is accepted, and the error info is reset to NoError.
            SetErrorInfo(errorInfo, Automation.Basics.DataBinding.ErrorState.NoError, null);
            return true;
        }

        #endregion

        #region IPropertyDefaultValue

        public bool IsDefaultValue
        {
            get
            {
                // The default is false: the value counts as default only while the block has no
                // VirtualPlc binary.
                if ((bool)this.PropertyValue == true)
                { return false; }
                return true;
            }
        }

        #endregion

        #region IDynamicAttribute

        public bool IsDynamicAttribute(string attributeName)
        {
            // The && short-circuits, so with a current version below V19_00 the result is false
            // and IECPLObject is never resolved.
            return (m_Services.GetCurrentEngineeringVersion().CompareTo(m_VersionVPlcWasAdded) >= 0) &&
                    IECPLObject.PLC.IsVPlcBinarySupported();
        }

        #endregion

        #region IAttribute

        string IAttribute.Name => "VirtualPlcSupport";

        /// <summary>
        /// With the defaults this yields "PlcLanguages.BlockLogic.CodeBlock.VirtualPlc".
        /// </summary>
        public string DynamicAttributeNameWithPrefix => m_AccessPrefix + '.' + m_PropertyName;

        public string PropertyAdapterName => DynamicAttributeNameWithPrefix;

        /// <summary>
        /// Returns the same name as the explicit IAttribute.Name above.
        /// </summary>
        public string Name => "VirtualPlcSupport";

        public bool Protected => false;

        /// <summary>
        /// Reading is published for data exchange, while writing uses the system provider on the
        /// next line.
        /// </summary>
        public IPublicationProvider ReadPublicationProvider => PublicationProvider.PublishedDataExchange;

        public IPublicationProvider WritePublicationProvider => PublicationProvider.SystemDataExchange;


        #endregion

        #region IDataExchangeTypeConverter
        public void SetTypeConverter(TypeConverter typeConverter)
        {
            m_TypeConverter = typeConverter;
        }
        #endregion

        #region ISimpleTypes

        public IEnumerable<Type> SimpleTypes
        {
            get
            {

                // Only bool, the same type as PropertyType.
                return new[] { PropertyType };
            }
        }
        #endregion


        #region IAttributeServiceProvider

        T IAttributeServiceProvider.GetService<T>()
        {
            // Returns this instance when it implements T; otherwise throws NotSupportedException
            // naming T.
            return this as T ?? throw new NotSupportedException(
                $"Service '{typeof(T)}' not supported.");
        }

        #endregion

        #region IAttributeDataExchangeService

        DataExchangeAttributeAccess IAttributeDataExchangeService.Access
        {
            get { return DataExchangeAttributeAccess.ReadWrite; }
        }

        #endregion

        #region IAttributeDataExchangeTypeConverterProvider

        TypeConverter IDataExchangeTypeConverter.TypeConverter
        {
            // Returns whatever SetTypeConverter stored, which is null until that call.
            get { return m_TypeConverter; }
        }

        #endregion
    }
}
