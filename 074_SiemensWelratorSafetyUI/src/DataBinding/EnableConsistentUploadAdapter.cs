/*
 * Binds the consistent-upload program setting to a checkbox that is read-only when the CPU does
 * not support consistent upload. An exchange of the CPU and a change of the setting both go to one
 * handler, which raises a property change and runs the optional tooltip refresh. Writes go through
 * the S7FP.ChangeConsistentUploadEnabled command, and after a command the UI is refreshed only if
 * the command's result asks for rollback.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Checkbox-Adapter for consistent upload
    /// </summary>
    internal class EnableConsistentUploadAdapter : ToggleAdapterBase
    {
        private readonly Action m_TooltipRefreshAction;

        public EnableConsistentUploadAdapter(IFCpu fCpu, ICommandProcessor commandProcessor, Action tooltipRefreshAction)
            :base(fCpu, commandProcessor)
        {
            SubscribeBaseAdapterEvent("Siemens.Simatic.Safety.Model.IFailsafeProgramSettingsExpando.ConsistentUploadEnabled", FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());
            m_TooltipRefreshAction = tooltipRefreshAction;
            FCpu.CpuExchanged += EnableConsistentUploadUpdate;
            // Two subscriptions share one handler; AdapterSpecificDispose removes both, and
            // removes the settings one only while program settings still exist.
            FCpu.FProgramSettings.ConsistentUploadEnabledChanged += EnableConsistentUploadUpdate;
        }

        private void EnableConsistentUploadUpdate(object sender, EventArgs e)
        {
            FirePropertyChanged();
            m_TooltipRefreshAction?.Invoke();
        }

        protected override string PropertyName
        {
            get { return "Siemens.Simatic.Safety.Model.IFailsafeProgramSettingsExpando.ConsistentUploadEnabled"; }
        }

        protected override bool ReadOnly
        {
            get { return (!FCpu.IsConsistentUploadSupported); }
        }

        protected override object PropertyValue
        {
            get { return FCpu.FProgramSettings.ConsistentUploadEnabled; }
            set { SetPropertyValueByCommand("S7FP.ChangeConsistentUploadEnabled", value); }
        }

        /// <summary>
        /// Refresh UI, if a rollback for the command is needed.
        /// </summary>
        protected override bool IsUIUpdateNeeded(ICommand command)
        {
            return IsRollbackNeeded(command);
        }

        protected override void AdapterSpecificDispose()
        {
            if (FCpu.IsValid)
            {
                FCpu.CpuExchanged -= EnableConsistentUploadUpdate;
                if (FCpu.HasFProgramSettings)
                {
                    FCpu.FProgramSettings.ConsistentUploadEnabledChanged -= EnableConsistentUploadUpdate;
                }
            }
        }

        private bool IsRollbackNeeded(ICommand command)
        {
            const CommandReturnCodes rollbackRequest = CommandReturnCodes.RollbackRequest;
            // ReturnCode is tested as a flag set: the check passes when every RollbackRequest bit
            // is present, whatever other flags the result also carries.
            return (command.CommandResult.ReturnCode & rollbackRequest) == rollbackRequest;
        }
    }
}
