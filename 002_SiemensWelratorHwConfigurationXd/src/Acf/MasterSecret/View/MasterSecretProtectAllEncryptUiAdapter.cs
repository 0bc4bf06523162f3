/*
 * Binds the check box to a business-logic adapter. The getter reads that adapter's value, and a
 * write sends the new value through the common command handler only when it differs from the
 * current one, then refreshes the control. The base value is never stored, so the box shows what
 * the business-logic adapter holds after the command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret.Telemetry;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    /// <summary>
    /// The check box that protects all PLC configuration data (the business-logic value
    /// "ProtectAllPLCConfigurationData"): enabled while the configuration data are protected with a configured master
    /// secret; a change is carried out by the setup command.
    /// </summary>
    internal class MasterSecretProtectAllEncryptUiAdapter : MasterSecretDependentUIAdapter
    {
        private readonly MasterSecretCommonCommandHandler m_CommandHandler;
        private readonly IPropertyAdapter m_BlPropertyAdapter;

        internal MasterSecretProtectAllEncryptUiAdapter(MasterSecretCommonCommandHandler commandHandler, IEnumerable<IPropertyAdapter> dependentPropertyAdapters,
            IPropertyAdapter blPropertyAdapter, object callPasswordConfigCallBack, IMasterSecretLogger masterSecretLogger,
            string orderNumber, string objectId, string projectId)
            : base(MasterSecretConstants.ProtectAllPLCConfigurationData, typeof(bool), dependentPropertyAdapters, MasterSecretConstants.ProtectAllPLCConfigurationData, string.Empty, orderNumber, objectId, projectId)
        {
            m_CommandHandler = commandHandler;
            m_BlPropertyAdapter = blPropertyAdapter;
        }

        public override bool Enable
        {
            // Both dependent flags must be true; a missing adapter for either one makes this
            // false.
            get => IsDependentSet(MasterSecretConstants.AllowedEncryptdranoTorSecret) && IsDependentSet(MasterSecretConstants.IsMasterSecretConfigured);
            set => base.Enable = value;
        }

        public override object PropertyValue
        {
            // With no business-logic adapter, or a null value in it, the box reads as unchecked.
            get => m_BlPropertyAdapter != null && Convert.ToBoolean(m_BlPropertyAdapter.PropertyValue, CultureInfo.InvariantCulture);
            set
            {
                bool protectAll = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                // Writing the value the box already has (for example true onto a checked box) runs
                // no command and raises no refresh.
                if (protectAll != (bool)PropertyValue)
                {
                    m_CommandHandler.CallSetProtectAllPlcConfigurationDataCommand(protectAll);
                    // Asks the view to read the value again, which now comes from the
                    // business-logic adapter and not from what was written.
                    Refresh(PropertyChangedReason.Value, true);
                }
            }
        }
    }
}
