using System;
using System.Linq;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor                           
{
    /// <summary>
    /// Reflects a Property in the InstructionProfileEditor. A Property
    /// displays and sets a value on the ProfileCoreObject. This is the
    /// base class for these Properties.
    /// </summary>
    /// <typeparam name="T">The type of property</typeparam>
    public abstract class InstructionProfileEditorPropertyAdapterBase<T> : Automation.Basics.DataBinding.IPropertyAdapter,
                                                                           System.IServiceProvider,
                                                                           Automation.Basics.DataBinding.INumericInputServiceProvider,
                                                                           Automation.Basics.DataBinding.IPropertyValidateValue
    {
        /// <summary>
        /// The object, which has the Property.
        /// </summary>
        private Object m_PropertyOwner;

        /// <summary>
        /// The programmatical name of the property.
        /// </summary>
        private String m_PropertyName;

        /// <summary>
        /// True if the property is declared as Browsable.
        /// </summary>
        private bool m_Browsable;

        /// <summary>
        /// True if the control is enabled when he is bound to the property.
        /// </summary>
        private bool m_Enabled;

        /// <summary>
        /// True if the property is declared as ReadOnly.
        /// </summary>
        private bool m_ReadOnly;

        /// <summary>
        /// The Type Converter of the property.
        /// </summary>
        private System.ComponentModel.TypeConverter m_TypeConverter;

        /// <summary>
        /// The Type Editor of the property.
        /// </summary>
        private Object m_TypeEditor;

        /// <summary>
        /// The validator for the property.
        /// </summary>
        private Automation.Basics.DataBinding.IPropertyValidateValue m_PropertyValidator;

        /// <summary>
        /// Gets or Sets the value of this property.
        /// </summary>
        /// <value>The value of the property as an object. The value must be of the type <see cref="PropertyType"/>. </value>
        public abstract object PropertyValue
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the value of this property without registering an undo command.
        /// </summary>
        /// <param name="value">The new value of the property.</param>
        public abstract void SetValueWithoutCommand(object value);

        /// <summary>
        /// Occurs when the value of the property is changed.
        /// </summary>
        private event EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyOwner">The corresponding CoreObject.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="browsable">True if the property is browsable.</param>
        /// <param name="enabled">True if the control is enabled when he is bound to the property.</param>
        /// <param name="readOnly">True if the property is readOnly.</param>
        /// <param name="typeConverter">The Type Converter of the property.</param>
        /// <param name="typeEditor">The Type Editor of the property.</param>
        /// <param name="propertyValidator">The validator for the property.</param>
        protected InstructionProfileEditorPropertyAdapterBase(object propertyOwner, string propertyName, bool browsable,
                                                              bool enabled, bool readOnly,
                                                              System.ComponentModel.TypeConverter typeConverter,
                                                              object typeEditor,
                                                              Automation.Basics.DataBinding.IPropertyValidateValue propertyValidator)
        {
            // The converter, editor and validator may be null. The converter and editor are then
            // looked up lazily by their getters, and a null validator means every input is
            // accepted.
            m_PropertyOwner = propertyOwner;
            m_PropertyName = propertyName;
            m_Browsable = browsable;
            m_Enabled = enabled;
            m_ReadOnly = readOnly;
            m_TypeConverter = typeConverter;
            m_TypeEditor = typeEditor;
            m_PropertyValidator = propertyValidator;
        }


        /// <summary>
        /// Raises the PropertyChanged-Event if a handler is installed.
        /// </summary>
        public void RaisePropertyChanged()
        {
            // Only this class can raise the event. Subscribers attach through the public
            // PropertyChanged accessors, which forward to this private field.
            if (m_PropertyChanged != null)
            {
                Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs PropertyAdapterUpdateEventArgs =
                    new Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs();
                // Reports the change as External so bound controls reload the value. Because
                // UpdateControlState is false, their enabled and read-only state is left as it is.
                PropertyAdapterUpdateEventArgs.PropertyChangedReason =
                    Automation.Basics.DataBinding.PropertyChangedReason.External;
                PropertyAdapterUpdateEventArgs.UpdateControlState = false;
                m_PropertyChanged.Invoke(this, PropertyAdapterUpdateEventArgs);
            }
        }

        /// <summary>
        /// Get a service of the property. 
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        /// <returns>The service</returns>
        object System.IServiceProvider.GetService(Type serviceType)
        {
            // The adapter serves all three binding interfaces it implements itself. Any other
            // service type yields null, so callers must handle a missing service.
            if (serviceType == typeof(Automation.Basics.DataBinding.IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(Automation.Basics.DataBinding.INumericInputServiceProvider))
            {
                return this;
            }

            if (serviceType == typeof(Automation.Basics.DataBinding.IPropertyValidateValue))
            {
                return this;
            }

            return null;
        }

        
        /// <summary>
        /// Gets the TypeConverter of the property.
        /// </summary>
        /// <value>The TypeConverter.</value>
        public System.ComponentModel.TypeConverter TypeConverter
        {
            get
            {
                // If a TypeConverter has not been given explicitly,
                // the type of the Property will be evaluated.
                // If no converter is found, the type converter attribute of the owner
                // will be evaluated if it exists.
                if (m_TypeConverter == null)
                {
                    // TypeDescriptor.GetConverter normally returns at least a base TypeConverter,
                    // so the owner-attribute fallback below only runs if that lookup yields null.
                    m_TypeConverter = System.ComponentModel.TypeDescriptor.GetConverter(this.PropertyType);

                    if (m_TypeConverter == null)
                    {
                        Attribute attribute = System.ComponentModel.TypeDescriptor.GetAttributes(this.PropertyOwner.GetType())[
                            typeof(System.ComponentModel.TypeConverterAttribute)];

                        if (attribute != null)
                        {
                            m_TypeConverter =
                                System.ComponentModel.TypeDescriptor.GetConverter(attribute.GetType());
                        }
                    }
                }

                // Once a converter is found it is cached in the field. Attribute changes after the
                // first call are not picked up.
                return m_TypeConverter;
            }
        }

        /// <summary>
        /// Gets the type editor of the property.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                // Without an owner there are no attributes to inspect, so null is returned. A null
                // result is not cached, so the lookup is repeated on every call.
                if (m_TypeEditor == null && this.PropertyOwner != null)
                {

                    // If the editor is null and we have an owner
                    // we try to get the editor from the owner's attributes.
                    Attribute attribute = System.ComponentModel.TypeDescriptor.GetAttributes(this.PropertyOwner.GetType())[
                        typeof(System.ComponentModel.EditorAttribute)];
                    
                    if (attribute != null)
                    {
                        Type editorBaseType =
                            Type.GetType(((System.ComponentModel.EditorAttribute)attribute).EditorBaseTypeName);

                        if (editorBaseType != null)
                        {
                            m_TypeEditor =
                                System.ComponentModel.TypeDescriptor.GetEditor(this.PropertyType, editorBaseType);
                        }
                    }
                }

                return m_TypeEditor;
            }
        }

        /// <summary>
        /// Gets true if the property is ReadOnly.
        /// </summary>
        /// <value>True if the property is ReadOnly.</value>
        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
        }

        /// <summary>
        /// Gets true if the property is browsable.
        /// </summary>
        public bool Browsable
        {
            get
            {
                return m_Browsable;
            }
        }

        /// <summary>
        /// Gets true if the control is enabled when he is bound to the property.
        /// </summary>
        public bool Enable
        {
            get
            {
                return m_Enabled;
            }
        }

        /// <summary>
        /// Gets the programmatical name of the property.
        /// </summary>
        public String PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }

        /// <summary>
        /// Gets the object, which contains the property.
        /// </summary>
        public Object PropertyOwner
        {
            get
            {
                return m_PropertyOwner;
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public System.Type PropertyType
        {
            get
            {
                // The type is fixed by the generic argument. Values passed to the PropertyValue
                // setter are expected to be of this type.
                return typeof(T);
            }
        }

        /// <summary>
        /// Occurs when the value of the property is changed.
        /// </summary>
        public event EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }

        /// <summary>
        /// Gets the Increment
        /// </summary>
        public decimal Increment
        {
            get
            {
                // Numeric input steps by one for every property of this adapter.
                return 1;
            }
        }

        /// <summary>
        /// Gets the Maximum
        /// </summary>
        public decimal Maximum
        {
            get
            {
                decimal MAX = decimal.MaxValue;

                // The name comparison is exact and case-sensitive. Only BlockNumber gets the upper
                // bound 65535; every other property accepts up to decimal.MaxValue.
                if (this.PropertyName == "BlockNumber")
                {
                    MAX = new decimal(ushort.MaxValue);
                }
                return MAX;
            }
        }

        /// <summary>
        /// Gets the Minimum
        /// </summary>
        public decimal Minimum
        {
            get
            {
                decimal MIN = decimal.MinValue;

                // Pairs with Maximum, so BlockNumber is limited to 0..65535. All other properties
                // keep the full decimal range.
                if (this.PropertyName == "BlockNumber")
                {
                    MIN = new decimal(0);
                }

                return MIN;
            }
        }

        /// <summary>
        /// Checks if the value is valid.
        /// </summary>
        /// <param name="inputValue">The value to check.</param>
        /// <param name="typeContext">Context information of the property being checked (e.g. the current value in a different format).</param>
        /// <param name="cultureInfo">The culture to which the value belongs.</param>
        /// <param name="errorInfo">The ErrorInfo.</param>
        /// <returns>True if the value is valid.</returns>
        public bool ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext,
                                  System.Globalization.CultureInfo cultureInfo,
                                  Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // Without a validator the input always counts as valid, and errorInfo is left
            // untouched.
            bool ret = true;

            if (m_PropertyValidator != null)
            {
                ret = m_PropertyValidator.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
            }

            return ret;
        }
    }
}
