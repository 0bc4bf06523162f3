/*
 * Binds the variable-communication program setting to a checkbox whose enabled and read-only
 * states both follow whether the CPU supports the VariableIds feature. Switching it on first shows
 * a synchronous feedback message through the feedback service and then sends the
 * S7FP.ChangeVariableCommunicationEnabled command; switching it off sends only the command. A CPU
 * exchange and a change of the setting both raise a property change and run the optional tooltip
 * refresh.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Checkbox-Adapter for variable communication
    /// </summary>
    internal class EnableVariableCommunicationAdapter : ToggleAdapterBase
    {
        private readonly IFeedbackService m_FeedbackService;
        private readonly Action m_TooltipRefreshAction;

        public EnableVariableCommunicationAdapter(IFCpu fCpu, ICommandProcessor commandProcessor, Action tooltipRefreshAction, IFeedbackService feedbackService)
            :base(fCpu, commandProcessor)
        {
            SubscribeBaseAdapterEvent("Siemens.Simatic.Safety.Model.IFailsafeProgramSettingsExpando.VariableCommunicationEnabled", FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());
            m_FeedbackService = feedbackService;
            m_TooltipRefreshAction = tooltipRefreshAction;

            FCpu.CpuExchanged += EnableVariableCommunicationUpdate;
            FCpu.FProgramSettings.VariableCommunicationEnabledChanged += EnableVariableCommunicationUpdate;
        }

        protected override string PropertyName
        {
            get { return "Siemens.Simatic.Safety.Model.IFailsafeProgramSettingsExpando.VariableCommunicationEnabled"; }
        }

        protected override bool ReadOnly
        {
            // ReadOnly and Enable are exact opposites of one feature check; for example, an
            // unsupported feature gives ReadOnly true and Enable false.
            get { return !FCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.VariableIds); }
        }

        protected override bool Enable
        {
            get { return FCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.VariableIds); }
        }

        protected override object PropertyValue
        {
            // Returns false when the CPU has no program settings, instead of reading them.
            get { return FCpu.HasFProgramSettings && FCpu.FProgramSettings.VariableCommunicationEnabled; }
            set
            {
                // Without a command processor the write is dropped, and the user is not informed
                // either.
                if (CommandProcessor != null)
                {
                    InformUserIfNecessary(value);
                    SetPropertyValueByCommand("S7FP.ChangeVariableCommunicationEnabled", value);
                }
            }
        }

        private void InformUserIfNecessary(object value)
        {
            // The value must be a boxed bool, or the cast throws InvalidCastException; the message
            // appears only for true and only when a feedback service was supplied.
            if ((bool) value && m_FeedbackService != null)
            {
                m_FeedbackService.DefaultContext.TitleMultiLanguageString = new MultiLanguageString("MsgProceedVariableIdActivation", typeof(Global));
                m_FeedbackService?.DefaultContext.Log("FeedbackFailsafeUI", "ActivateVariableCommunication", DisplayStrategy.Synchronous);
            }
        }

        protected override void AdapterSpecificDispose()
        {
            if (FCpu.IsValid)
            {
                FCpu.CpuExchanged -= EnableVariableCommunicationUpdate;
                if (FCpu.HasFProgramSettings)
                {
                    FCpu.FProgramSettings.VariableCommunicationEnabledChanged -= EnableVariableCommunicationUpdate;
                }
            }
        }

        /// <summary>
        /// Both the CPU exchange event and the settings change event land here; a null tooltip
        /// action is skipped.
        /// </summary>
        private void EnableVariableCommunicationUpdate(object sender, EventArgs e)
        {
            FirePropertyChanged();
            m_TooltipRefreshAction?.Invoke();
        }
    }
}
