/*
 * Binds the option to create driver IDBs without prefix to a checkbox: the value is read from the
 * CPU's program settings and written through the S7FP.ChangeCreateDriverIdbsWithoutPrefix command.
 * A dedicated settings event also raises a property change and runs the caller's tooltip refresh,
 * and the adapter detaches from that event when disposed.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Checkbox-Adapter for driver idb prefix
    /// </summary>
    internal class CreationOfDriverIdbWithoutPrefixAdapter : ToggleAdapterBase
    {
        private readonly Action m_TooltipRefreshAction;
        public CreationOfDriverIdbWithoutPrefixAdapter(IFCpu fCpu, ICommandProcessor commandProcessor, Action tooltipRefreshAction) 
            : base(fCpu, commandProcessor)
        {
            SubscribeBaseAdapterEvent("Siemens.Simatic.Safety.Model.IFailsafeProgramSettingsExpando.CreationOfDriverIdbWithoutPrefixEnabled", FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());
            m_TooltipRefreshAction = tooltipRefreshAction;
            // The handler is attached after m_TooltipRefreshAction is assigned, so a change that
            // arrives right away already finds the action; a null action is allowed and skipped.
            FCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixAdapterChanged += CreationOfDriverIdbWithoutPrefixAdapterUpdate;
        }

        private void CreationOfDriverIdbWithoutPrefixAdapterUpdate(object sender, EventArgs e)
        {
            FirePropertyChanged();
            m_TooltipRefreshAction?.Invoke();
        }

        protected override string PropertyName
        {
            get { return "Siemens.Simatic.Safety.Model.IFailsafeProgramSettingsExpando.CreationOfDriverIdbWithoutPrefixEnabled"; }
        }

        protected override object PropertyValue
        {
            get { return FCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled; }
            set { SetPropertyValueByCommand("S7FP.ChangeCreateDriverIdbsWithoutPrefix", value); }
        }

        protected override void AdapterSpecificDispose()
        {
            // Detaches only while the CPU is valid and still has program settings, the same state
            // the constructor needed in order to attach.
            if (FCpu.IsValid && FCpu.HasFProgramSettings)
            {
                FCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixAdapterChanged -= CreationOfDriverIdbWithoutPrefixAdapterUpdate;
            }
        }
    }
}
