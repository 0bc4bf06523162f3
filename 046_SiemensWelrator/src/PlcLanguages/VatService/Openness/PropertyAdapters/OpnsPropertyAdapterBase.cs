using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// The basis class for all PropertyAdapter.
    /// </summary>
    internal abstract class OpnsPropertyAdapterBase : IPropertyAdapter, IServiceProvider, IPropertyDefaultValue, IPropertyValidateValue
    {
        #region Field
        /// <summary>
        /// The type converter.
        /// </summary>
        protected IOpnsVATTypeConverter m_OurTypeConverter;

        /// <summary>
        /// The property name.
        /// </summary>
        protected string m_PropFullName;

        /// <summary>
        /// The CoreObect.
        /// </summary>
        protected readonly ICoreObject m_CoreObject;

        /// <summary>
        /// The business-logic adapter this one wraps; never null after construction, and most
        /// members simply forward to it.
        /// </summary>
        protected IPropertyAdapter m_BlPropertyAdapter;

        /// <summary>
        /// The engineering state service is needed for the readonly property.
        /// </summary>
        protected IEngineeringStateOpns m_EngineeringState;

        /// <summary>
        /// The Property Name.
        /// </summary>
        protected string m_Name;

        /// <summary>
        /// The last value passed to the BL property adapter.
        /// </summary>
        private object m_PropertyValue;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OpnsPropertyAdapterBase"/> class.
        /// </summary>
        /// <param name="coreObject">
        /// WatchTable in Model which want to change using openness.<br />
        /// When the coreObect is <c>null</c> throws a <see cref="ArgumentNullException"/>
        /// </param>
        /// <param name="engineeringState">
        /// Gets the Interface that gives information about ImportMode and ExportMode and
        /// The Interface use in ReadOnly.<br />
        /// When the engineeringState is <c>null</c> throws a <see cref="ArgumentNullException"/>
        /// </param>
        public OpnsPropertyAdapterBase(ICoreObject coreObject, IPropertyAdapter propertyAdapter, IEngineeringStateOpns engineeringState)
            : this(coreObject, propertyAdapter)
        {
            // The engineering state is checked after the two-argument constructor has already
            // validated the core object and the wrapped adapter.
            if (engineeringState == null)
            {
                throw new System.ArgumentNullException("engineeringState");
            }
            m_EngineeringState = engineeringState;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpnsPropertyAdapterBase"/> class.
        /// </summary>
        /// <param name="coreObject">
        /// WatchTable in Model which want to change using openness.<br />
        /// When the coreObect is <c>null</c> throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="propertyAdapter">
        /// Gets the Interface from BL, where the Propertyname is <c>null</c>.<br />
        /// When the PropertyAdapter is null throws a <see cref="ArgumentNullException"/>.
        /// </param>
        public OpnsPropertyAdapterBase(ICoreObject coreObject, IPropertyAdapter propertyAdapter)
        {
            if (null == coreObject)
            {
                throw new System.ArgumentNullException("coreObject");
            }
            if (null == propertyAdapter)
            {
                throw new System.ArgumentNullException("propertyAdapter");
            }
            m_CoreObject = coreObject;
            m_BlPropertyAdapter = propertyAdapter;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the <see cref="ICoreObject"/>.
        /// </summary>
        /// <value>The core object.</value>
        protected ICoreObject CoreObject
        {
            get { return m_CoreObject; }
        }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        /// <value>The working context.</value>
        protected IWorkingContext WorkingContext
        {
            get { return m_CoreObject.GetWorkingContext(); }
        }

        /// <summary>
        /// The String Validator.
        /// </summary>
        private IOpnsValidate m_StringValidator;

        /// <summary>
        /// Gets the string validator.
        /// </summary>
        /// <value>The string validator.</value>
        protected IOpnsValidate StringValidator
        {
            get
            {
                if (null == m_StringValidator)
                {
                    m_StringValidator = new OpnsStringValidator();
                }
                return m_StringValidator;
            }
        }

        #region IPropertyAdapter Members

        /// <summary>
        /// Gets a value indicating whether this property is visible in the property view of TIA.
        /// </summary>
        /// <value><c>true</c> if browsable; otherwise, <c>false</c>.</value>
        public bool Browsable
        {
            get
            {
                return m_BlPropertyAdapter.Browsable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property is enabled in the property view of TIA.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enable
        {
            get
            {
                return m_BlPropertyAdapter.Enable;
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            get
            {
                return m_PropFullName;
            }
        }

        /// <summary>
        /// Gets the watchTable which is the owner of the Attribute. 
        /// </summary>
        /// <value>The PropertyOwner.</value>
        public object PropertyOwner
        {
            get
            {
                return m_BlPropertyAdapter.PropertyOwner;
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>The type of the property.</value>
        public virtual Type PropertyType
        {
            get
            {
                return m_BlPropertyAdapter.PropertyType;
            }
        }

        /// <summary>
        /// Gets or sets the value, which was passed by the client. This Value save in the Block.
        /// </summary>
        /// <value>The value of the property.</value>
        public virtual object PropertyValue
        {
            get
            {
                // Without an Openness type converter the raw business-logic value is passed
                // through; with one, its string form is mapped to the Openness name.
                if (null == m_OurTypeConverter)
                {
                    return m_BlPropertyAdapter.PropertyValue;
                }
                else
                {
                    return m_OurTypeConverter.ConvertToOpennessName(m_BlPropertyAdapter.PropertyValue.ToString());
                }
            }
            set
            {
                // The read-only check uses the wrapped adapter's flag, not this adapter's virtual
                // ReadOnly, so an override that lifts read-only during import does not lift it
                // here.
                if (m_BlPropertyAdapter.ReadOnly)
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_ReadOnlyAttribute", PropertyName);
                }
                else if (null == m_OurTypeConverter)
                {
                    // The value is stored before it is forwarded, so the field holds the last
                    // value even if the forward throws.
                    m_PropertyValue = value;
                    m_BlPropertyAdapter.PropertyValue = value;
                }
                else
                {
                    // A null value throws here, because ToString is called before conversion.
                    m_PropertyValue = m_OurTypeConverter.ConvertFromOpennessName(value.ToString());
                    m_BlPropertyAdapter.PropertyValue = m_PropertyValue;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether this property is read only in the property view of TIA.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        public virtual bool ReadOnly
        {
            get { return m_BlPropertyAdapter.ReadOnly; }
        }

        /// <summary>
        /// Gets the type converter for the property.
        /// </summary>
        /// <value>The type converter.</value>
        public virtual TypeConverter TypeConverter
        {
            get
            {
                return m_BlPropertyAdapter.TypeConverter;
            }
        }

        /// <summary>
        /// Gets the type editor.
        /// </summary>
        /// <value>The type editor.</value>
        public object TypeEditor
        {
            get
            {
                return m_BlPropertyAdapter.TypeEditor;
            }
        }

        /// <summary>
        /// Occurs when PropertyAdapter is committed to external state.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with empty event arguments; does nothing when no handler is
        /// attached.
        /// </summary>
        public void FirePropertyChangedEvent()
        {
            if (PropertyChanged != null)
            {
                PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs();
                PropertyChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Gets the service instance.
        /// </summary>
        /// <param name="serviceType">Service type.</param>
        /// <returns>Service instance.</returns>
        public object GetService(Type serviceType)
        {
            // Only the three adapter interfaces resolve to this instance; every other service type
            // yields null.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Sets property value without command.
        /// </summary>
        /// <param name="value">Property value.</param>
        public virtual void SetValueWithoutCommand(object value)
        {
            // As in the PropertyValue setter, the wrapped adapter's read-only flag decides, not
            // the overridable ReadOnly.
            if (m_BlPropertyAdapter.ReadOnly)
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_ReadOnlyAttribute", PropertyName);
            }
            m_BlPropertyAdapter.SetValueWithoutCommand(value);
            // The event is raised only after the wrapped adapter has accepted the value; if it
            // throws, no event is raised.
            FirePropertyChangedEvent();
        }
        #endregion
        #endregion

        #region IPropertyDefaultValue Members

        /// <summary>
        /// Gets whether property value is default property value.
        /// </summary>
        /// <value>
        /// <c>True</c> if is default value, otherwise <c>false</c>.
        /// </value>
        public virtual bool IsDefaultValue
        {
            // The base class never reports a default value; derived adapters override this with
            // their own default.
            get { return false; }
        }
        #endregion

        #region IPropertyValidateValue Members

        /// <summary>
        /// Validates input value.
        /// </summary>
        /// <param name="inputValue">Input value</param>
        /// <param name="typeContext">Context</param>
        /// <param name="cultureInfo">Culture</param>
        /// <param name="errorInfo">Reports validation error</param>
        /// <returns>Returns <c>true</c> if value is valid, otherwise returns <c>false</c>.</returns>
        public virtual bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Openness-specific checks run first and report failure by throwing, before the
            // business-logic validation returns true or false.
            this.ValidateValueForOpns(inputValue);
            // The cast requires the wrapped adapter to be a line adapter that also validates
            // values; any other adapter throws InvalidCastException.
            return ((IPropertyValidateValue)(Businesslogic.PropertyAdapters.Line.IVarLinePropertyAdapter)m_BlPropertyAdapter).ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }

        /// <summary>
        /// Hook for derived adapters; an override throws to reject the value, and this base version
        /// accepts everything.
        /// </summary>
        protected virtual void ValidateValueForOpns(object value)
        {
            //Do nothing, if no validations is demanded
        }
        #endregion

    }
}
