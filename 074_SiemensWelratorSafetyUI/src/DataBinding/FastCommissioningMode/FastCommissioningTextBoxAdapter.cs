/*
 * Provides a read-only text property that shows whether fast commissioning is active for a device.
 * The getter chooses one of three resource-backed MultiLanguageString messages from the device's
 * F-program settings. Each read of TypeConverter builds a new FastCommissioningModeConverter for
 * the device. The notificator's change event calls FirePropertyChanged so that the text is
 * re-read, and the subscription is removed in Dispose(true).
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode
{
    internal class FastCommissioningTextBoxAdapter : BaseAdapter
    {
        private readonly IProgrammableDevice m_Device;
        private readonly IFastCommissioningModeChangedNotificator m_FastCommissioningModeChangedNotificator;
        protected override string PropertyName
        {
            get
            {
                // The adapter's own type name serves as the property name because the value is
                // computed, not read from a model property.
                return typeof(FastCommissioningTextBoxAdapter).ToString();
            }
        }

        protected override Type PropertyType
        {
            get
            {
                return typeof (MultiLanguageString);
            }
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                // A new converter is built on every access, bound to the device given at
                // construction.
                return new FastCommissioningModeConverter(m_Device);
            }
        }

        public FastCommissioningTextBoxAdapter(IProgrammableDevice device, IFastCommissioningModeChangedNotificator fastCommissioningModeChangedNotificator)
        {
            // The device is not null-checked here; a null device makes PropertyValue return the
            // unknown message.
            m_Device = device;
            m_FastCommissioningModeChangedNotificator = fastCommissioningModeChangedNotificator ?? throw new ArgumentNullException(nameof(fastCommissioningModeChangedNotificator));
            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged+= OnFastCommissioningModeChanged;
        }

        protected override object PropertyValue
        {
            get
            {
                // Any device that is not an IFCpu, including null, gets the unknown message.
                if (m_Device is IFCpu cpu)
                {
                    // Active needs all three conditions; for example, an F-CPU with
                    // FastCommissioningEnabled true but SafetyModeCanBeDisabled false shows not
                    // active. HasFProgramSettings is tested first, so FProgramSettings is not read
                    // when the settings are absent.
                    if (cpu.HasFProgramSettings && cpu.FProgramSettings.SafetyModeCanBeDisabled &&
                        cpu.FProgramSettings.FastCommissioningEnabled)
                    {
                        return new MultiLanguageString(
                            $"{nameof(FProgramResources.MsgFastCommissioningActive)}", typeof(FProgramResources));
                    }
                    else
                    {
                        return new MultiLanguageString(
                            $"{nameof(FProgramResources.MsgFastCommissioningNotActive)}", typeof(FProgramResources));
                    }
                   
                }
                else
                {
                    return new MultiLanguageString(
                        $"{nameof(FProgramResources.MsgFastCommissioningUnknown)}", typeof(FProgramResources));
                }
            }

            // Writes always throw NotSupportedException, which matches ReadOnly returning true.
            set { throw new NotSupportedException(); }
        }

        protected override bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        private void OnFastCommissioningModeChanged(object sender, EventArgs e)
        {
            FirePropertyChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if unsubscribing throws; when
            // disposing is false, only the base runs.
            try
            {
                if (disposing)
                {
                    m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged -= OnFastCommissioningModeChanged;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
