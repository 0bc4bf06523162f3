/*
 * Binds the F-program's fast commissioning compile kind to a UI property through
 * GenericAdapterBase. Reads come straight from FCpu.FProgramSettings, with Undefined shown as
 * Disabled. Writes go through a named command on the command processor instead of setting the
 * model. The notificator's FastCommissioningModeChanged event calls FirePropertyChanged so that
 * bound controls re-read the value. The subscription made in the constructor is removed in
 * AdapterSpecificDispose.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters;

namespace Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode
{
    internal class FastCommissioningCompileKindAdapter : GenericAdapterBase<FastCommissioningCompileKind>
    {
        private FastCommissioningCompileKindTypeConverter m_TypeConverter;
        private readonly IFastCommissioningModeChangedNotificator m_FastCommissioningModeChangedNotificator;

        public FastCommissioningCompileKindAdapter(IFCpu fCpu, ICommandProcessor commandProcessor, IFastCommissioningModeChangedNotificator fastCommissioningModeChangedNotificator) : base(fCpu, commandProcessor)
        {
            // A null notificator throws at once, before any subscription is made.
            m_FastCommissioningModeChangedNotificator = fastCommissioningModeChangedNotificator ??
                                                        throw new ArgumentNullException(
                                                            nameof(fastCommissioningModeChangedNotificator));
            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged += OnFastCommissioningModeChanged;
        }

        protected override string PropertyName
        {
            get
            {
                return "Siemens.Simatic.Safety.Model.IFailsafeProgramSettings.FastCommissioningCompileKind";
            }
        }

        protected override object PropertyValue
        {
            get
            {
                // Undefined maps to Disabled, so the UI never shows Undefined; for example, an
                // unset kind displays as Disabled, while every other value passes through
                // unchanged.
                return FCpu.FProgramSettings.FastCommissioningCompileKind == FastCommissioningCompileKind.Undefined
                    ? FastCommissioningCompileKind.Disabled
                    : FCpu.FProgramSettings.FastCommissioningCompileKind;
            }
            set
            {
                // The value is handed to the command rather than written to FProgramSettings, so
                // the change runs through the command processor.
                SetPropertyValueByCommand("S7FP.ChangeFastCommissioningCompileKind", value);
            }
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                // The converter is created on first access and reused after that.
                return m_TypeConverter = m_TypeConverter ?? new FastCommissioningCompileKindTypeConverter();
            }
        }

        private void OnFastCommissioningModeChanged(object sender, EventArgs e)
        {
            FirePropertyChanged();
        }

        protected override void AdapterSpecificDispose()
        {
            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged -=  OnFastCommissioningModeChanged;
        }

    }
}
