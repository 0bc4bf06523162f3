using Siemens.Automation.Basics.DataBinding;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Class for validation of cycle time values
    /// </summary>
    internal sealed class PropertyAdapterCycleTimeCreation : PropertyAdapterCommonBase, IPropertyAdapter, IPropertyValidateValue, IPropertyValidateInput
    {
        private readonly string m_PropertyName;
        private readonly object m_PropertyOwner;
        private decimal m_PropertyValue;
        private readonly Type m_PropertyType;
        private readonly OBAttribute m_CycleTimeObAttribute;
        private decimal m_MinValue;
        private decimal m_MaxValue;
        private decimal m_Interval;
        private readonly TimeUnit m_NormalisedTimeUnit;
        private readonly TimeUnit m_UITimeUnit;

        public decimal NormalisedValue
        {
            get { return m_PropertyValue; }
        }

        public TimeUnit NormalisedTimeUnit
        {
            get { return m_NormalisedTimeUnit; }
        }

        public TimeUnit UITimeUnit
        {
            get { return m_UITimeUnit; }
        }

        public PropertyAdapterCycleTimeCreation(object owner, VELVOTROInfo plc)
        {
            if (plc == null)
            {
                throw new ArgumentNullException("plc");
            }
            m_PropertyOwner = owner;
            m_PropertyName = "CyclicTime";
            // m_PropertyValue is still its default here, so this only records the decimal type
            // used for the converter and editor lookups.
            m_PropertyType = m_PropertyValue.GetType();
            var internalFeature = plc.GetFeatureSet<IInternalFeatureSet>();
            m_CycleTimeObAttribute = GetCycleTimeBoundaries(plc);
            m_UITimeUnit = GetCyclicTimeUnit(internalFeature);
            m_NormalisedTimeUnit = TimeUnit.Microsecond;
            
            InitialiseBoundaries();
        }

        private void InitialiseBoundaries()
        {
            // An unnamed attribute means the controller description supplied no CyclicTime entry,
            // so built-in limits are used.
            if (string.IsNullOrEmpty(m_CycleTimeObAttribute.name))
            {
                // The normalised unit is fixed to microseconds in the constructor, so only the
                // else branch runs: default 100000 us (100 ms), range 200 us to 60000000 us (60
                // s).
                if (m_NormalisedTimeUnit == TimeUnit.Millisecond)
                {
                    m_PropertyValue = 100;
                    m_MinValue = 1;
                    m_MaxValue = 60000;
                    m_Interval = 0;
                }
                else
                {
                    m_PropertyValue = 100000;
                    m_MinValue = 200;
                    m_MaxValue = 60000000;
                    m_Interval = 0;
                }
            }
            else
            {
                // Taken from the controller description as they stand, assumed to be in the
                // normalised unit; the interval is stored but not checked by any validation here.
                m_PropertyValue = (decimal)m_CycleTimeObAttribute.defaultvalue;
                m_MinValue = (decimal)m_CycleTimeObAttribute.minmax.minimum;
                m_MaxValue = (decimal)m_CycleTimeObAttribute.minmax.maximum;
                m_Interval = (decimal)m_CycleTimeObAttribute.interval;
            }
        } // InitialiseBoundaries

        public bool IsValid()
        {
            // m_PropertyValue is already normalised, so no unit conversion happens before the
            // range check.
            return IsRangeValid(m_PropertyValue, true);
        }

        #region IPropertyAdapter members

        /// <summary>
        /// Gets a value indicating whether display information is available.
        /// </summary>
        /// <value>
        ///     <c>true</c> if display information is available; otherwise, <c>false</c>.
        /// </value>
        public bool Browsable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether functions are executed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if functions are executed; otherwise, <c>false</c>.
        /// </value>
        public bool Enable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the value which specifies whether to update the user interface.
        /// </summary>
        /// <value>The value which specifies whether to the user interface is updated.</value>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Empty accessors: subscribers are dropped and this adapter never raises the event.
            add { }
            remove { }
        }

        /// <summary>
        /// The name of the property.
        /// </summary>
        /// <value>The property's name.</value>
        public string PropertyName
        {
            get { return m_PropertyName; }
        }

        /// <summary>
        /// Gets the owner of the property.
        /// </summary>
        /// <value>The property's owner object.</value>
        public object PropertyOwner
        {
            get { return m_PropertyOwner; }
        }

        /// <summary>
        /// Gets the type of the property's value.
        /// </summary>
        /// <value>The property's value type.</value>
        public Type PropertyType
        {
            get { return m_PropertyType; }
        }

        /// <summary>
        /// Gets or sets the property's value.
        /// </summary>
        /// <value>The property's value.</value>
        public object PropertyValue
        {
            get
            {
                // Reads convert microseconds to the UI unit, e.g. 100000 us shows as 100 when the
                // UI unit is milliseconds.
                return ConvertTimeUnit(m_NormalisedTimeUnit, m_UITimeUnit, m_PropertyValue);
            }
            set
            {
                // Writes convert back, e.g. 5 ms is stored as 5000 us. The cast requires a boxed
                // decimal.
                m_PropertyValue = ConvertTimeUnit(m_UITimeUnit, m_NormalisedTimeUnit, (decimal)value);
            }
        }

        /// <summary>
        /// Gets whether the property is ready only or can be changed.
        /// </summary>
        /// <value><c>true</c> if the property is readonly; otherwise, <c>false</c>.</value>
        public bool ReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Sets the value without command.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetValueWithoutCommand(object value)
        {
            // Like the PropertyValue setter, this converts the value from the UI unit before
            // storing it.
            m_PropertyValue = ConvertTimeUnit(m_UITimeUnit, m_NormalisedTimeUnit, Convert.ToDecimal(value));
        }

        /// <summary>
        /// Gets the type converter.
        /// </summary>
        /// <value>The type converter.</value>
        public TypeConverter TypeConverter
        {
            get { return TypeDescriptor.GetConverter(m_PropertyType); }
        }

        /// <summary>
        /// Gets the type editor.
        /// </summary>
        /// <value>The type editor.</value>
        public object TypeEditor
        {
            get { return TypeDescriptor.GetEditor(m_PropertyType, typeof(UITypeEditor)); }
        }
        #endregion


        /// <summary>
        /// Gets the specified service.
        /// </summary>
        /// <param name="serviceType">Service to select.</param>
        /// <returns>The requested service. null is returned when serviceType is not supported.</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyValidateInput))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The value to validate.</param>
        /// <param name="typeContext">The type descriptor context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns>Allways true for decimal values, as the validation result is set in errorInfo.</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                throw new ArgumentNullException("inputValue");
            }

            if (inputValue is decimal)
            {
                decimal value = (decimal) inputValue;
                bool valid = IsRangeValid(value, false);
                SetErrorInfo(valid, errorInfo);

                // Returns true even when out of range; the range result is reported only through
                // errorInfo.
                return true;
            }
            // Non-decimal input is validated as its string form.
            return ValidateInput(inputValue.ToString(), typeContext, cultureInfo, errorInfo);
        }

        /// <summary>
        /// Validates the input string.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns></returns>
        public bool ValidateInput(string inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            decimal result;
            // Parses with the given culture. Parse failure is the only case that returns false.
            if (decimal.TryParse(inputValue, NumberStyles.Number, cultureInfo, out result))
            {
                bool valid = IsRangeValid(result, false);
                SetErrorInfo(valid, errorInfo);
                return true;
            }
            SetErrorInfo(false, errorInfo);
            return false;
        } // ValidateInput


        /// <summary>
        /// Converts through nanoseconds: 5 ms is 5 * 1000000 = 5000000 ns, then / 1000 = 5000 us.
        /// Equal units return the value unchanged.
        /// </summary>
        private static decimal ConvertTimeUnit(TimeUnit sourceUnit, TimeUnit destinationUnit, decimal value)
        {
            if (sourceUnit == TimeUnit.Undefined)
            {
                throw new ArgumentOutOfRangeException("sourceUnit");
            }
            if (destinationUnit == TimeUnit.Undefined)
            {
                throw new ArgumentOutOfRangeException("destinationUnit");
            }
            Func<TimeUnit, decimal> getMultiplierForTimeUnit = unit =>
            {
                switch (unit)
                {
                    case TimeUnit.Nanosecond:
                        return 1;
                    case TimeUnit.Microsecond:
                        return 1000;
                    case TimeUnit.Millisecond:
                        return 1000000;
                    case TimeUnit.Second:
                        return 1000000000;
                    case TimeUnit.Minute:
                        return 60000000000;
                    case TimeUnit.Hour:
                        return 3600000000000;
                    default:
                        // Unlisted units map to 0, which gives 0 as a source or division by zero
                        // as a destination.
                        return 0;
                }
            };

            if (sourceUnit == destinationUnit)
            {
                return value;
            }
            decimal valueInNanoSeconds = value * getMultiplierForTimeUnit(sourceUnit);
            return valueInNanoSeconds / getMultiplierForTimeUnit(destinationUnit);
        }

        // Return true iff value falls within range [m_MinValue, m_MaxValue].
        private bool IsRangeValid(decimal value, bool isNormalised)
        {
            // UI-unit input is converted first, so the bounds are always compared in microseconds.
            decimal valueToCheck = isNormalised ? value : ConvertTimeUnit(m_UITimeUnit, m_NormalisedTimeUnit, value);
            return m_MinValue <= valueToCheck && valueToCheck <= m_MaxValue;
        }

        private void SetErrorInfo(bool isValid, IErrorInfo errorInfo)
        {
            // Limits are shown in the UI unit so the message matches what the user types, e.g.
            // 200..60000000 us shows as 0.2..60000 ms.
            decimal min = ConvertTimeUnit(m_NormalisedTimeUnit, m_UITimeUnit, m_MinValue);
            decimal max = ConvertTimeUnit(m_NormalisedTimeUnit, m_UITimeUnit, m_MaxValue);
            if (isValid)
            {
                string msg = BlockLogicResource.GetMenuString("textBoxValueRangeTT", new object[] { min, max });
                SetErrorInfo(errorInfo, ErrorState.Valid, msg);
            }
            else
            {
                SetErrorInfo(errorInfo, "BL_INVALID_VALUE_RANGE", min, max);
            }
        }

        private static OBAttribute GetCycleTimeBoundaries(VELVOTROInfo plc)
        {
            var mdd = plc.MDD.OBTypes;
            if (mdd == null)
            {
                // Returning the default attribute makes the caller fall back to the built-in
                // limits.
                return default(OBAttribute);
            }
            OBAttribute cycleTimeObAttribute;
            var obType = mdd["CyclicInterrupt"];
            // Returns the default attribute when no "CyclicTime" entry exists, which again leads
            // to the built-in limits.
            cycleTimeObAttribute = obType.OBAttributes.Find((attr) => attr.name == "CyclicTime");
            return cycleTimeObAttribute;
        }

        private static TimeUnit GetCyclicTimeUnit(IInternalFeatureSet internalFeatureSet)
        {
            if (internalFeatureSet.IsMddCyclicTimeInMs())
                return TimeUnit.Millisecond;

            return TimeUnit.Microsecond;
        }
    }
}
