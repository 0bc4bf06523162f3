using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Converter for FailsafeConsistencyType
    /// </summary>
    public class FailsafeConsistencyConverter : TypeConverter
    {
        /// <summary>
        /// The F CPU.
        /// </summary>
        private readonly IFCpu m_FCpu;

        /// <summary>
        /// The Safety Umac.
        /// </summary>
        private readonly ISafetyUmac m_SafetyUmac;

        /// <summary>
        /// Default constructor for FailsafeConsistencyConverter
        /// </summary>
        /// <param name="fCpu">
        /// The F CPU.
        /// </param>
        public FailsafeConsistencyConverter(IFCpu fCpu, ISafetyUmac safetyUmac)
        {
            this.m_FCpu = fCpu;
            // The UMAC service is required; the CPU may be null and then fast commissioning is
            // never reported.
            this.m_SafetyUmac = safetyUmac ?? throw new ArgumentNullException(nameof(safetyUmac));
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specifed type, using the specifed context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="Type"/> that specifies the type to convert to.</param>
        /// <returns><c>true</c> if the converter can convert given Type otherwise <c>false</c></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(MultiLanguageString);
        }

        /// <summary>
        /// Converts the given value into the given destination type.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">the object for conversion.</param>
        /// <param name="destinationType">the destination type the will be used for conversion.</param>
        /// <returns>the valid string representation, which is defined by the destination type.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Safety is the suffix used when no context is given.
            var failsafeConsistencyType = FailsafeConsistencyType.Safety.ToString();

            if (context != null)
            {
                // A non-null context must be a PETypeDescriptorContext whose adapter supplies the
                // consistency type; otherwise the call fails instead of using the default.
                if (!(context is PETypeDescriptorContext))
                {
                    throw new InvalidOperationException("The context is not of type PETypeDescriptorContext.");
                }

                var adapter = ((PETypeDescriptorContext)context).PropertyAdapter;
                if (!(adapter is IFailsafeConsistencyType))
                {
                    throw new InvalidOperationException(
                        "The calling property adapter does not implement the IFailsafeConsistencyType interface.");
                }

                failsafeConsistencyType = ((IFailsafeConsistencyType)adapter).FailsafeConsistencyType.ToString();
            }

            if (destinationType == typeof(MultiLanguageString) && value is FailsafeConsistencyState)
            {
                switch ((FailsafeConsistencyState)value)
                {
                    case FailsafeConsistencyState.Changed:
                        return new MultiLanguageString(
                            "MsgChanged" + failsafeConsistencyType,
                            typeof(FProgramResources));

                    case FailsafeConsistencyState.Consistent:
                        return new MultiLanguageString(
                            "MsgConsistent" + failsafeConsistencyType,
                            typeof(FProgramResources));

                    case FailsafeConsistencyState.Inconsistent: // Inconsistent
                        // With fast commissioning enabled, the inconsistent state shows the
                        // fast-commissioning text and no consistency type.
                        if (this.m_FCpu != null && this.m_FCpu.HasFProgramSettings
                                                && this.m_FCpu.FProgramSettings.FastCommissioningEnabled)
                        {
                            return new MultiLanguageString(
                                "MsgFastCommissioningActive",
                                typeof(FProgramResources));
                        }

                        return new MultiLanguageString(
                            "MsgInconsistent" + failsafeConsistencyType,
                            typeof(FProgramResources));

                    case FailsafeConsistencyState.Unknown:
                        return new MultiLanguageString("MsgUnknown" + failsafeConsistencyType,
                            typeof(FProgramResources));

                    case FailsafeConsistencyState.ConsistentNoPassword:
                        // In a protected project this state is shown as plain consistent.
                        if (this.m_SafetyUmac.IsProjectProtected)
                        {
                            return new MultiLanguageString(
                                "MsgConsistent" + failsafeConsistencyType,
                                typeof(FProgramResources));
                        }

                        return new MultiLanguageString(
                            "MsgConsistentNoPassword" + failsafeConsistencyType,
                            typeof(FProgramResources));

                    // These two texts do not depend on the consistency type.
                    case FailsafeConsistencyState.NoOnlineConnection:
                        return new MultiLanguageString(
                            "MsgNoOnlineConnection",
                            typeof(FProgramResources));

                    case FailsafeConsistencyState.InDetermination:
                        return new MultiLanguageString(
                            "MsgInDetermination",
                            typeof(FProgramResources));

                    default:
                        throw new ArgumentException("This FailsafeConsitencyState is not known");
                }
            }

            // Null is also returned when the value is not a FailsafeConsistencyState.
            return null;
        }
    }
}
