/*
 * Backs the check box with a business-logic adapter: the getter reads that adapter. The setter
 * decides whether a password is needed, asks the command handler to apply the change, and then
 * refreshes. The refresh makes the box show the business-logic value again.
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
    /// The check box that protects the PLC configuration data with the master secret (the business-logic value
    /// "ProtectPlcConfiguration"). Turning the protection on needs no password; turning it off asks for the master
    /// secret's password while one is configured. Each change that succeeds is logged.
    /// </summary>
    internal class MasterSecretAllowEncryptPropertyAdapter : MasterSecretDependentUIAdapter
    {
        private readonly IPasswordDialogCommand m_PasswordDialogCommand;
        private readonly MasterSecretCommonCommandHandler m_CommandHandler;
        /// <summary>
        /// Source of the shown value; when it is null, the box reads as unchecked.
        /// </summary>
        private readonly IPropertyAdapter m_BlPropertyAdapter;
        private readonly IMasterSecretLogger m_MasterSecretLogger;

        internal MasterSecretAllowEncryptPropertyAdapter(IPasswordDialogCommand passwordDialogCommand, MasterSecretCommonCommandHandler commandHandler,
            IEnumerable<IPropertyAdapter> dependentPropertyAdapters, IPropertyAdapter blPropertyAdapter, object callPasswordConfigCallBack,
            IMasterSecretLogger masterSecretLogger, string orderNumber, string objectId, string projectId)
            : base(MasterSecretConstants.AllowedEncryptdranoTorSecret, typeof(bool), dependentPropertyAdapters, MasterSecretConstants.AllowEncryptCheckBoxAdapter, string.Empty, orderNumber, objectId, projectId)
        {
            m_PasswordDialogCommand = passwordDialogCommand;
            m_CommandHandler = commandHandler;
            m_BlPropertyAdapter = blPropertyAdapter;
            m_MasterSecretLogger = masterSecretLogger;
        }

        public override object PropertyValue
        {
            // Convert.ToBoolean with the invariant culture turns, for example, true, 1 or the
            // string "True" into true.
            get => m_BlPropertyAdapter != null && Convert.ToBoolean(m_BlPropertyAdapter.PropertyValue, CultureInfo.InvariantCulture);
            set
            {
                bool protect = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                // Setting the value already shown does nothing: no dialog, no command and no
                // refresh.
                if (protect == (bool)PropertyValue)
                {
                    return;
                }
                IMasterSecretPasswordDialogResult dialogResult = null;
                // The password dialog is shown only when turning protection off while a master
                // secret is configured; a null dialog result ends the setter without calling the
                // handler or refreshing.
                if (!protect && IsDependentSet(MasterSecretConstants.IsMasterSecretConfigured))
                {
                    dialogResult = ShowPasswordDialog(m_PasswordDialogCommand, MasterSecretConstants.DisablePasswordDialogCommand);
                    if (dialogResult == null)
                    {
                        return;
                    }
                }
                // dialogResult stays null when turning protection on or when no master secret is
                // configured, and the handler gets it as it is; the change is logged only when the
                // handler reports success.
                if (m_CommandHandler.CallDisableMasterSecretCommand(dialogResult, protect))
                {
                    if (protect)
                    {
                        m_MasterSecretLogger?.ProtectPlc(m_OrderNumber, m_ObjectId, m_ProjectId);
                    }
                    else
                    {
                        m_MasterSecretLogger?.UnProtectPlc(m_OrderNumber, m_ObjectId, m_ProjectId);
                    }
                }
                // Runs after both success and failure, so a refused change makes the box show the
                // business-logic value again through the getter.
                Refresh(PropertyChangedReason.Value, true);
            }
        }
    }
}
