/*
 * Builds one property-grid adapter for an iDevice virtual submodule's ident number and keeps it in
 * step with the model. The constructor reads two iDevice flags: one decides whether the value is
 * editable, and the other whether the number lives on the submodule or on its parent module. Reads
 * go through GetAttribute. Writes go through SetCustomIdentNumberForBothSide, which also copies a
 * numeric value onto the opposite virtual submodule. A string value is kept in m_NotValidString
 * and shown instead of the stored number until a numeric value arrives. IdentNumberTypeConverter
 * maps between hex text and uint, two validators check for non-empty hex text, and tt refreshes
 * the adapter on watched attribute changes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNModules;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Wraps a ThinPropertyAdapter for one virtual submodule. When the number is editable, the
    /// constructor also subscribes to attribute changes on that submodule and its parent.
    /// </summary>
    public class PnIdeviceItemSubModuleIdentAdapter
    {
        /// <summary>
        /// Created once in InitPropertyAdapter; SetCustomIdentNumberForBothSide and tt both refresh
        /// it.
        /// </summary>
        public ThinPropertyAdapter IDeviceItemThinPropertyAdapter { get; private set; }

        /// <summary>
        /// Last string value the setter received, meaning text that did not become a number. While
        /// it is non-empty, the getter returns it instead of the stored attribute. It is null until
        /// the first set and is emptied by the next numeric set.
        /// </summary>
        private String m_NotValidString;
        /// <summary>
        /// Copied from the iDevice flag PnIDeviceUseCustomSubModuleIdentNumber; false makes the
        /// adapter read-only and skips event registration.
        /// </summary>
        private Boolean m_PnIdeviceUseCustomModuleIdentNumber;

        public PnIdeviceItemSubModuleIdentAdapter(IConfigObject virtualModule)
        {
            if (virtualModule == null)
            {
                throw new ArgumentNullException("virtualModule");
            }
            // InitPropertyAdapter must run first, because it sets the flag that RegisterEvents
            // checks; with the calls swapped the flag would still be false and no handler would be
            // registered.
            InitPropertyAdapter(virtualModule);
            RegisterEvents(virtualModule);
        }
        private void RegisterEvents(IConfigObject virtualModule)
        {
            // Handlers are registered only for the editable case; with a read-only adapter this
            // class watches no attribute changes.
            if (m_PnIdeviceUseCustomModuleIdentNumber)
            {
                // Both the submodule and the parent module internal attributes are watched, since
                // either may carry the number.
                virtualModule.Events.RegisterAttributeChanged("PnSubmoduleIdentNumberInternal", tt);
                virtualModule.LinkAccess.ParentObject.Events.RegisterAttributeChanged("PnModuleIdentNumberInternal", tt);
            }
        }
        /// <summary>
        /// The argument must have a parent module, and the iDevice is taken as the object two
        /// parent levels above that module; each parent must be non-null.
        /// </summary>
        private void InitPropertyAdapter(IConfigObject virtualSubModule)
        {
            IConfigObject virtualModule = virtualSubModule.LinkAccess.ParentObject;
            IConfigObject iDevice = virtualModule.LinkAccess.ParentObject.LinkAccess.ParentObject;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            m_PnIdeviceUseCustomModuleIdentNumber = iDevice.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceUseCustomSubModuleIdentNumber", attributeAccessCode, false);
            // Both flags are read with false as the default; the second read uses a fresh access
            // code from GetNew.
            bool pnIDeviceUseSubslot = iDevice.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceUseSubslot", attributeAccessCode.GetNew(), false);
            bool status = !m_PnIdeviceUseCustomModuleIdentNumber;
            // With PnIDeviceUseSubslot set, the number is read from and written to the submodule
            // itself, otherwise its parent module; the same flag picks the attribute names in the
            // getter and setter.
            IConfigObject effectiveModule = pnIDeviceUseSubslot ? virtualSubModule : virtualModule;
            IDeviceItemThinPropertyAdapter = new ThinPropertyAdapter(effectiveModule, virtualSubModule.ConfigObject.CoreObject)
                                        {
                                            PropertyName = "PnIdeviceUseCustomModuleIdentNumber",
                                            PropertyType = typeof(string),
                                            ReadOnly = status,
                                            GetHandler = propertyAdapter =>
                                                {
                                                    // The getter reads the plain attribute while the
                                                    // setter writes the Internal variant: with subslots
                                                    // off it reads PnModuleIdentNumber and writes
                                                    // PnModuleIdentNumberInternal.
                                                    String nameOfNubmer = pnIDeviceUseSubslot ? "PnSubmoduleIdentNumber" : "PnModuleIdentNumber";

                                                    // Pending text takes precedence, so the grid keeps
                                                    // showing the text it was given rather than the
                                                    // stored number.
                                                    if (!string.IsNullOrEmpty(m_NotValidString))
                                                    {
                                                        return m_NotValidString;
                                                    }
                                                    return GetAttribute(effectiveModule, nameOfNubmer);
                                                },
                                            SetHandler = (adapter, value) =>
                                                {
                                                    // SetCustomIdentNumberForBothSide treats a string
                                                    // value as unconverted input and a non-string value
                                                    // as a number to store.
                                                    String nameOfNumberInternal = pnIDeviceUseSubslot ? "PnSubmoduleIdentNumberInternal" : "PnModuleIdentNumberInternal";
                                                    SetCustomIdentNumberForBothSide(effectiveModule, nameOfNumberInternal, value);
                                                },
                                            TypeConverter = new IdentNumberTypeConverter(),
                                            PropertyValidationValidateValue = (inputValue, typeContext, info, errorInfo) =>
                                                {
                                                    // A missing errorInfo or inputValue returns false
                                                    // and leaves errorInfo untouched.
                                                    if (errorInfo == null)
                                                    {
                                                        return false;
                                                    }

                                                    if (inputValue == null)
                                                    {
                                                        return false;
                                                    }

                                                    PETypeDescriptorContext context = typeContext as PETypeDescriptorContext;

                                                    if (context != null
                                                        && context.PropertyAdapter.PropertyName.Equals(
                                                            "PnIdeviceUseCustomModuleIdentNumber"))
                                                    {
                                                        // This check reads the adapter's current
                                                        // PropertyValue rather than inputValue, so it
                                                        // validates the value the adapter holds.
                                                        String checkString = context.PropertyAdapter.PropertyValue.ToString();

                                                        //// Check if value is empty
                                                        if (checkString.Length == 0)
                                                        {
                                                            errorInfo.ErrorState = ErrorState.Error;
                                                            errorInfo.ErrorDescription = PNFunctions.RollOut_SubModuleIdentNumber_Empty;
                                                            return true;
                                                        }

                                                        //// Check if number is in hex
                                                        if (!ValidateInputHexValue(checkString))
                                                        {
                                                            errorInfo.ErrorState = ErrorState.Error;
                                                            errorInfo.ErrorDescription = PNFunctions.RollOut_SubModuleIdentNumber_Invalid;
                                                            return true;
                                                        }
                                                    }

                                                    // Reached for valid text and for any other property
                                                    // or context, and it clears any previous error.
                                                    errorInfo.ErrorState = ErrorState.NoError;
                                                    errorInfo.ErrorDescription = String.Empty;
                                                    return true;
                                                },
                                            FirstLevelValidationService = new ModuleIdentFirstLevelValidationInput()
                                        };
        }
        /// <summary>
        /// The attribute properties must exist. The typed read is chosen by the declared CLR type
        /// name: only Int32 and UInt32 are read, each with 0 as the default, and any other type,
        /// for example Int64, gives null.
        /// </summary>
        private object GetAttribute(IConfigBase configObject, String attributeName)
        {
            IAttributeProperties attributeProperties = configObject.AttributeAccess.GetAttributeProperties(attributeName);
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            Object value = null;

            switch (attributeProperties.Type.FullName)
            {
                case "System.Int32":
                    value = configObject.AttributeAccess.GetAnyAttribute<int>(attributeName, attributeAccessCode, 0);
                    break;
                case "System.UInt32":
                    value = configObject.AttributeAccess.GetAnyAttribute<uint>(attributeName, attributeAccessCode, 0);
                    break;
            }
            return value;
        }
        private void SetAttribute(IConfigBase configObject, String attributeName, object value)
        {
            // The value is stored as given first. Only a TypeMismatch result leads to a retry as a
            // long, so a uint 26 is written as the long 26. Other result codes are not retried.
            if (configObject.AttributeAccess.SetAnyAttribute<object>(attributeName, value).Code == AttributeAccessCode.AccessCode.TypeMismatch)
            {
                configObject.AttributeAccess.SetAnyAttribute<long>(attributeName, Convert.ToInt64(value));
            }
        }
        /// <summary>
        /// Keeps the chosen module and its opposite virtual submodule on the same ident number; if
        /// no opposite is found, only the local object is written.
        /// </summary>
        private void SetCustomIdentNumberForBothSide(IConfigObject correspondingModule, String attributeName, object value)
        {
            // A string here means the value did not become a number, so no attribute is written
            // and the text is kept for display instead.
            if (!(value is string))
            {
                SetAttribute(correspondingModule, attributeName, value);
                // The opposite is looked up from the chosen module, which is the submodule or its
                // parent depending on PnIDeviceUseSubslot.
                IConfigObject oppositeSubmodule = (IConfigObject)IDeviceUtility.GetOppositeVirtualSubmodule(correspondingModule.ConfigObject);

                if (oppositeSubmodule != null)
                {
                    SetAttribute(oppositeSubmodule, attributeName, value);
                }

                // Emptying the pending text lets the getter return the stored attribute again.
                m_NotValidString = string.Empty;
            }
            else
            {
                m_NotValidString = value.ToString();
            }
            // The refresh runs in both branches, so the grid rereads the getter and shows either
            // the stored number or the pending text.
            IDeviceItemThinPropertyAdapter.Refresh(PropertyChangedReason.AllPropertyChanged, true);
        }

        /// <summary>
        /// Displays stored numbers as 0x-prefixed uppercase hex and parses typed text back as hex,
        /// within the uint range.
        /// </summary>
        private class IdentNumberTypeConverter : TypeConverter
        {
            /// <summary>
            /// Returns whether the standard values are an exclusive list.
            /// </summary>
            /// <param name="context">The context.</param>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Returns whether this converter can convert the object to the specified type,
            /// using the specified context.
            /// </summary>
            /// <param name="context">The context.</param>
            /// <param name="destinationType">Type of the destination.</param>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                if (destinationType == typeof(MultiLanguageString))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Converts the given value object to the specified type, using the specified
            /// context and culture information.
            /// </summary>
            /// <param name="context"> An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that
            /// provides a format context.</param>
            /// <param name="culture">The culture.</param>
            /// <param name="value">The object to convert.</param>
            /// <param name="destinationType">The type to convert the value parameter
            /// to.</param>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                Type destinationType)
            {
                if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
                {
                    // Numeric values are formatted directly, so 26 becomes "0x1A".
                    if (value is int || value is uint)
                    {
                        return "0x" + Convert.ToUInt32(value).ToString("X");
                    }
                    else
                    {
                        UInt32 intValue = 0;
                        // Any other value is parsed as a number with NumberStyles.Any and the
                        // current culture, so the string "26" also becomes "0x1A". Text that fails
                        // that parse, such as an already formatted "0x1A", or that parses to 0, is
                        // returned unchanged.
                        UInt32.TryParse(value.ToString(), NumberStyles.Any, null, out intValue);
                        if (intValue != 0)
                        {
                            return "0x" + Convert.ToUInt32(intValue).ToString("X");
                        }
                    }
                }

                // Other destination types, and values that could not be formatted, pass through as
                // they are.
                return value;
            }

            /// <summary>
            /// Returns whether this converter can convert an object of the given type to the
            /// type of this converter, using the specified context.
            /// </summary>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that
            /// provides a format context.</param>
            /// <param name="sourceType">A <see cref="T:System.Type"></see> that represents the type you want
            /// to convert from.</param>
            /// <returns>
            /// true if this converter can perform the conversion; otherwise, false.
            /// </returns>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // Only strings can be parsed back; every other source type is refused.
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Converts the given object to the type of this converter, using the specified
            /// context and culture information.
            /// </summary>
            /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that
            /// provides a format context.</param>
            /// <param name="culture">The culture.</param>
            /// <param name="value">The object to convert.</param>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // A "0x" or "0X" prefix is stripped, and every occurrence of it is
                    // removed.
                    value = ((string)value).Replace("0x", "").Replace("0X", "");
                    UInt64 uintValue = 0;
                    // Parsed as hex into UInt64 so a value just above the uint range still parses
                    // and can be rejected by the range check below; a parse failure leaves 0.
                    UInt64.TryParse((string)value, NumberStyles.HexNumber, null, out uintValue);

                    // Only 1 through uint.MaxValue become a uint: "0x1A" gives 26, while "0", "1G"
                    // and "100000000" fall through.
                    if (uintValue > 0 && uintValue <= (uint.MaxValue))
                    {
                        return Convert.ToUInt32(uintValue);
                    }
                }

                // For string input, this returns the text with the prefix removed, not the
                // original input; for example "0xZZ" comes back as "ZZ".
                return value;
            }
        }

        /// <summary>
        /// Checks the raw cell text as the UI leaves the cell. For the ident-number property, empty
        /// text sets Error and returns true, and non-hex text sets Error and returns false.
        /// Anything else, including other properties, sets NoError and returns true.
        /// </summary>
        private class ModuleIdentFirstLevelValidationInput : IPropertyValidateInput
        {
            /// <summary>
            /// This method gets called when the UI is exiting a cell.
            /// </summary>
            /// <param name="inputValue">the inputValue.</param>
            /// <param name="typeContext">the typeContext.</param>
            /// <param name="cultureInfo">the cultureInfo.</param>
            /// <param name="errorInfo">the errorInfo.</param>
            public bool ValidateInput(string inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
                IErrorInfo errorInfo)
            {
                if (errorInfo == null)
                {
                    return false;
                }

                if (inputValue == null)
                {
                    return false;
                }

                PETypeDescriptorContext context = typeContext as PETypeDescriptorContext;

                // A context that is not a PETypeDescriptorContext, or one for another property,
                // skips both checks and reports NoError.
                if (context != null
                    && context.PropertyAdapter.PropertyName.Equals("PnIdeviceUseCustomModuleIdentNumber"))
                {
                    //// Check if value is empty
                    if (inputValue.Length == 0)
                    {
                        errorInfo.ErrorState = ErrorState.Error;
                        errorInfo.ErrorDescription = PNFunctions.RollOut_SubModuleIdentNumber_Empty;
                        return true;
                    }
                    //// Check if number is in hex
                    if (!ValidateInputHexValue(inputValue))
                    {
                        errorInfo.ErrorState = ErrorState.Error;
                        errorInfo.ErrorDescription = PNFunctions.RollOut_SubModuleIdentNumber_Invalid;
                        return false;
                    }
                }
                errorInfo.ErrorState = ErrorState.NoError;
                errorInfo.ErrorDescription = String.Empty;
                return true;
            }
        }

        /// <summary>
        /// Handles the internal ident-number attribute changes registered in RegisterEvents. Events
        /// that are not ObjectChangedEventArgs, or that carry a null old value, are ignored.
        /// </summary>
        private void tt(object sender, ConfigObjectEventArgs args)
        {
            ObjectChangedEventArgs changedArgs = args as ObjectChangedEventArgs;
            String oldValue = changedArgs == null || changedArgs.OldValue == null
                                  ? null
                                  : changedArgs.OldValue.ToString();

            // The refresh happens only when the old value's string form is not Equal to the
            // adapter's current PropertyValue.
            if (oldValue != null && (!oldValue.Equals(IDeviceItemThinPropertyAdapter.PropertyValue)))
            {
                IDeviceItemThinPropertyAdapter.Refresh(PropertyChangedReason.AllPropertyChanged, true);
            }
        }

        /// <summary>
        /// Accepts text only if, once the prefix is removed, it starts with a hex digit and the
        /// whole remainder parses as a non-zero hex UInt64.
        /// </summary>
        private static bool ValidateInputHexValue(string hexValue)
        {
            // Strips "0x" or "0X" so "0x1A" and "1A" are checked alike.
            hexValue = hexValue.Replace("0x", "").Replace("0X", "");
            // The pattern is anchored only at the start, so "1AZ" still matches here; such text is
            // rejected later because the full hex parse fails.
            Regex hexExpression = new Regex("^[a-fA-F0-9]+", RegexOptions.Compiled, RegexTimeoutValues.SimplePattern);
            MatchCollection matches;
            try
            {
                if (Regex.IsMatch(hexValue, hexExpression.ToString(), RegexOptions.Compiled, RegexTimeoutValues.SimplePattern))
                    matches = hexExpression.Matches(hexValue);
                else
                    return false;
            }
            catch (TimeoutException)
            {
                // A match timeout counts as invalid input rather than propagating.
                return false;
            }
            UInt64 uintValue = 0;
            // For example, "0x1A" gives 26 and passes, "0" and "000" give 0 and fail, and "1AZ" or
            // a value beyond UInt64 fails to parse, leaves 0 and fails.
            UInt64.TryParse(hexValue, NumberStyles.HexNumber, null, out uintValue);
            return matches != null && matches.Count > 0 && uintValue != 0;
        }
    }
}
