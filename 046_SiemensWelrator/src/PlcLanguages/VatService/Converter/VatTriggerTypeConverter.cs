using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Common;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Converter
{
    /// <summary>
    /// TypeConverter for the VatTriggerControl, which is a ComboBox for iX
    /// </summary>
    /// <version>V12</version>
    /// <since>V12</since>
    internal class VatTriggerTypeConverter : StringConverter
    {
        /// <summary>
        /// Maps the enum name to a resource name. StopOnce and SwitchToStopPermanent use resource
        /// names that differ from their enum names.
        /// </summary>
        private static Dictionary<string, string> m_TriggerNameToResourceNameDictionary;

        /// <summary>
        /// The table from which the entry to be edited is taken.
        /// The TypeConverter belongs to the definition of the properties for the lines.
        /// </summary>
        private IVarTable m_VarTable;

        /// <summary>
        /// The TriggerConversionHelper handles the trigger conversion (MultiLanguageString trigger texts to string texts and vice versa).
        /// It is lazy initialized.
        /// </summary>
        private VatTriggerConversionHelper m_TriggerConversionHelper;

        internal static Dictionary<string, string> TriggerNameToResourceNameDictionary
        {
            get { return m_TriggerNameToResourceNameDictionary; }
        }

        /// <summary>
        /// The table from which the entry to be edited is taken.
        /// </summary>
        /// <version>V12</version>
        /// <since>V12</since>
        internal IVarTable Table
        {
            get
            {
                return m_VarTable;
            }
        }

        /// <summary>
        /// Get the TriggerConverionHelper. On first access, it will be created.
        /// Lazy initialization is used because initialization is not possible in the constructor, because of the needed IVarTable defined externally.
        /// </summary>
        internal VatTriggerConversionHelper TriggerConversionHelper
        {
            // The helper is created on first use and then kept, so a helper built with this table
            // is reused for every later conversion.
            get
            {
                if (m_TriggerConversionHelper == null)
                {
                    m_TriggerConversionHelper = new VatTriggerConversionHelper(Table);
                }

                return m_TriggerConversionHelper;
            }
        }

        /// <summary>
        /// Manually, None and AdaptAfterDownload have no entry here; VatTriggerMapping handles them
        /// without a resource lookup.
        /// </summary>
        static VatTriggerTypeConverter()
        {
            m_TriggerNameToResourceNameDictionary = new Dictionary<string, string>();
            m_TriggerNameToResourceNameDictionary.Add(PreDefinedTrigger.Permanent.ToString(), "Heading.Trigger.Permanent");
            m_TriggerNameToResourceNameDictionary.Add(PreDefinedTrigger.BeginScanCycleOnce.ToString(), "Heading.Trigger.BeginScanCycleOnce");
            m_TriggerNameToResourceNameDictionary.Add(PreDefinedTrigger.BeginScanCyclePermanently.ToString(), "Heading.Trigger.BeginScanCyclePermanently");
            m_TriggerNameToResourceNameDictionary.Add(PreDefinedTrigger.EndScanCycleOnce.ToString(), "Heading.Trigger.EndScanCycleOnce");
            m_TriggerNameToResourceNameDictionary.Add(PreDefinedTrigger.EndScanCyclePermanently.ToString(), "Heading.Trigger.EndScanCyclePermanently");
            m_TriggerNameToResourceNameDictionary.Add(PreDefinedTrigger.StopOnce.ToString(), "Heading.Trigger.SwitchToStopOnce");
            m_TriggerNameToResourceNameDictionary.Add(PreDefinedTrigger.SwitchToStopPermanent.ToString(), "Heading.Trigger.SwitchToStopPermanently");
        }

        /// <summary>
        /// Constructor of the TypeConvertor for the Trigger
        /// </summary>
        /// <param name="table">VAT which is edited</param>
        /// <version>V12</version>
        /// <since>V12</since> 
        public VatTriggerTypeConverter(IVarTable table)
        {
            m_VarTable = table;
        }

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// This method is called by all methods of <see cref="T:System.Windows.Forms.PropertyGrid"/> to decide which
        /// converter should be used.
        /// </summary>
        /// <param name="context">
        /// A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides the context.
        /// Can be null.
        /// </param>
        /// <param name="sourceType">The type to convert from.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        /// <version>V12</version>
        /// <since>V12</since> 
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // A null type is rejected here before the interface check below, which would otherwise
            // throw on null.
            if (null == sourceType)
            {
                return false;
            }

            // Convert a Core object (as it is used for the PropCombo)
            if (null != sourceType.GetInterface(typeof(ICoreObject).FullName))
            {
                return true;
            }

            // Convert string and/or MultiLanguageString (as it is used for IX)
            if (sourceType == typeof(string))
            {
                return true;
            }

            if (sourceType == typeof(MultiLanguageString))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given value to the type of the converter.
        /// </summary>
        /// <param name="context">
        /// A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
        /// Can be null.
        /// </param>
        /// <param name="culture">
        /// The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.
        /// Can be null.
        /// </param>
        /// <param name="value">The value to convert.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">
        /// The conversion cannot be performed.
        /// </exception>
        /// <version>V12</version>
        /// <since>V12</since> 
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value yields null rather than the base converter's exception.
            if (null == value)
            {
                return null;
            }

            System.Type sourceType = value.GetType();
            if (sourceType == typeof(MultiLanguageString))
            {
                return TriggerConversionHelper.ConvertFromMultiLangugeString((MultiLanguageString)value);
            }

            if (sourceType == typeof(string))
            {
                return TriggerConversionHelper.ConvertFromString((string)value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        /// <version>V12</version>
        /// <since>V12</since> 
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            if (destinationType == typeof(ICoreObject))
            {
                return true;
            }

            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">
        /// A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
        /// Can be null.
        /// </param>
        /// <param name="culture">
        /// The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.
        /// Can be null.
        /// </param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// The destinationType parameter is null.
        /// </exception>
        /// <exception cref="T:System.NotSupportedException">
        /// The conversion cannot be performed.
        /// </exception>
        /// <version>V12</version>
        /// <since>V12</since> 
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            if (null == value)
            {
                return null;
            }

            // #0000223768 -Culture cloud be null at the export dialog
            CultureInfo cultureForText = (culture != null) ? culture : ((VatService)m_VarTable.Service).CurrentGuiLanguage;

            if (destinationType == typeof(string))
            {
                System.Type sourceType = value.GetType();

                if (sourceType == typeof(string))
                {
                    return TriggerConversionHelper.ConvertToString((string)value, cultureForText);
                }

                if (sourceType == typeof(MultiLanguageString))
                {
                    return TriggerConversionHelper.ConvertToString((MultiLanguageString)value);
                }
            }

            // This branch is reached only when CanConvertTo is bypassed, because CanConvertTo does
            // not list MultiLanguageString.
            if (destinationType == typeof(MultiLanguageString))
            {
                System.Type sourceType = value.GetType();

                if (sourceType == typeof(string))
                {
                    return TriggerConversionHelper.ConvertToMultiLanguageString((string)value, cultureForText);
                }

                if (sourceType == typeof(MultiLanguageString))
                {
                    // Doing nothing...
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Determines if the specified value is valid for this instance of the type converter.
        /// </summary>
        /// <param name="context">
        /// An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
        /// Can be null.
        /// </param>
        /// <param name="value">The value to check for validity.</param>
        /// <returns>
        /// true if the specified value is valid; otherwise, false.
        /// </returns>
        /// <version>V12</version>
        /// <since>V12</since> 
        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            if (null == value)
            {
                return false;
            }

            if (!base.IsValid(context, value))
            {
                return false;
            }

            // This uses the single-argument overload, so the check runs with no context. It
            // accepts only the source types that CanConvertFrom allows.
            if (!CanConvertFrom(value.GetType()))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns whether this object supports a standard set of values that can be picked from a list, 
        /// using the specified context.
        /// </summary>
        /// <param name="context">
        /// A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
        /// Can be null.
        /// </param>
        /// <returns>
        /// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)"/> should be 
        /// called to find a common set of values the object supports; otherwise, false.
        /// </returns>
        /// <version>V12.1</version>
        /// <since>V12</since> 
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns whether the collection of standard values returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues"/> 
        /// is an exclusive list of possible values, using the specified context.
        /// </summary>
        /// <param name="context">
        /// A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
        /// Can be null.
        /// </param>
        /// <returns>
        /// <c>false</c>, the list of standard values is not exclusive.
        /// </returns>
        /// <version>V12.1</version>
        /// <since>V12</since> 
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning false lets the picker take free text, which then goes through
            // ConvertFrom(string).
            return false;
        }

        /// <summary>
        /// Get a list of valid triggers for the drop downlist.
        /// </summary>
        /// <param name="context">
        /// A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
        /// Can be null.
        /// </param>
        /// <returns>
        /// Returns a list showing all valid values in the drop down list (PropCombo)
        /// </returns>
        /// <version>V12.1</version>
        /// <since>V12</since> 
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The standard values are MultiLanguageString objects, so the picker converts
            // selections through ConvertFrom(MultiLanguageString).
            return new StandardValuesCollection(TriggerConversionHelper.SupportedMultiLanguageStrings);
        }
    }
}
