using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// The Fast commissioning mode converter class.
    /// </summary>
    internal class FastCommissioningModeConverter : TypeConverter
    {
        /// <summary>
        /// The device.
        /// </summary>
        private readonly IProgrammableDevice m_Device;

        /// <summary>
        /// Initializes a new instance of the <see cref="FastCommissioningModeConverter" /> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public FastCommissioningModeConverter(IProgrammableDevice device)
        {
            this.m_Device = device;
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specifed type, using the specifed context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="Type" /> that specifies the type to convert to.</param>
        /// <returns><c>true</c> if the converter can convert given Type otherwise <c>false</c></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(MultiLanguageString);
        }

        /// <summary>
        /// Converts the given value into the given destination type.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The value for conversion.</param>
        /// <param name="destinationType">The destination type the will be used for conversion.</param>
        /// <returns>The valid string representation, which is defined by the destination type.</returns>
        /// <exception cref="System.ArgumentNullException">If the given <paramref name="value"/> is null.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The value is only checked for null and never read; the text depends only on the
            // device.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (destinationType == typeof(MultiLanguageString))
            {
                var fCpu = this.m_Device as IFCpu;

                // The device is an fCPU
                if (fCpu != null)
                {
                    // Fast commissioning counts as active only when settings exist, safety mode
                    // can be disabled and the mode is enabled.
                    if (fCpu.HasFProgramSettings && fCpu.FProgramSettings.SafetyModeCanBeDisabled
                         && fCpu.FProgramSettings.FastCommissioningEnabled)
                    {
                        return new MultiLanguageString(
                            "MsgFastCommissioningActive", 
                            typeof(FProgramResources));
                    }

                    return new MultiLanguageString(
                        "MsgFastCommissioningNotActive", 
                        typeof(FProgramResources));
                }

                // Fallback If something is wrong
                return new MultiLanguageString(
                    "MsgFastCommissioningUnknown", 
                    typeof(FProgramResources));
            }

            // If anything is wrong
            return null;
        }
    }
}
