/*
 * Turns a write to the button's value into a password change. The setter opens the change-password
 * dialog through the base class's helper and passes the result to the common command handler. The
 * change is logged only when the handler reports OK. Enable is read from the dependent adapter for
 * the configured flag, so the dialog opens only while a master secret exists. The base value is
 * stored on every write, whether the button is enabled or not.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret.Telemetry;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    /// <summary>
    /// The button that changes the password of the PLC master secret: enabled while a master secret is configured.
    /// Pushed, it asks for the old and the new password and changes it; a change that succeeds is logged.
    /// </summary>
    internal class MasterSecretChangePasswordAdapter : MasterSecretDependentUIAdapter
    {
        private readonly IPasswordDialogCommand m_PasswordDialogCommand;
        private readonly MasterSecretCommonCommandHandler m_CommandHandler;
        private readonly IMasterSecretLogger m_MasterSecretLogger;

        internal MasterSecretChangePasswordAdapter(IPasswordDialogCommand passwordDialogCommand, MasterSecretCommonCommandHandler commandHandler,
            IEnumerable<IPropertyAdapter> dependentPropertyAdapters, IMasterSecretLogger masterSecretLogger, string orderNumber, string objectId, string projectId)
            : base(MasterSecretConstants.PLCMasterSecretChange, typeof(bool), dependentPropertyAdapters, MasterSecretConstants.PLCMasterSecretChangeButtonAdapter, string.Empty, orderNumber, objectId, projectId)
        {
            m_PasswordDialogCommand = passwordDialogCommand;
            m_CommandHandler = commandHandler;
            m_MasterSecretLogger = masterSecretLogger;
        }

        public override bool Enable
        {
            // The getter reads the dependent adapter on each call rather than a stored flag, so it
            // follows a setup or reset at once. Without that adapter it is false.
            get => IsDependentSet(MasterSecretConstants.IsMasterSecretConfigured);
            // The value set here is only forwarded to the base; the getter never reads it.
            set => base.Enable = value;
        }

        public override object PropertyValue
        {
            get => base.PropertyValue;
            set
            {
                if (Enable)
                {
                    // Null when there is no command, no context object or the user cancelled.
                    IMasterSecretPasswordDialogResult dialogResult = ShowPasswordDialog(m_PasswordDialogCommand, MasterSecretConstants.ChangePasswordDialogCommand);
                    // Because of the short-circuit, a cancelled dialog never reaches the handler,
                    // and only CommonCommandResult.OK counts as success.
                    if (dialogResult != null && Succeeded(m_CommandHandler.CallChangeMasterSecretCommand(dialogResult)))
                    {
                        // With no logger, a successful change simply goes unlogged.
                        m_MasterSecretLogger?.ChangePassword(m_OrderNumber, m_ObjectId, m_ProjectId);
                    }
                }
                base.PropertyValue = value;
            }
        }
    }
}
