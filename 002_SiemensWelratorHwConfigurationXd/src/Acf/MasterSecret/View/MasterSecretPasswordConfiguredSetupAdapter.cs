using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    /// <summary>
    /// The button that sets up the PLC master secret: enabled while the configuration data are to be protected and
    /// no master secret is configured yet. Pushed, it asks for the new password and sets the master secret up; the
    /// page's callback then learns whether a password is set.
    /// </summary>
    internal class MasterSecretPasswordConfiguredSetupAdapter : MasterSecretDependentUIAdapter
    {
        private readonly IPasswordDialogCommand m_PasswordDialogCommand;
        private readonly MasterSecretCommonCommandHandler m_CommandHandler;
        private readonly Action<bool, CommonCommandResult> m_CallPasswordConfigCallBack;

        internal MasterSecretPasswordConfiguredSetupAdapter(IPasswordDialogCommand passwordDialogCommand, MasterSecretCommonCommandHandler commandHandler,
            IEnumerable<IPropertyAdapter> dependentPropertyAdapters, object callPasswordConfigCallBack, string orderNumber, string objectId, string projectId)
            : base(MasterSecretConstants.PLCMasterSecretSetup, typeof(bool), dependentPropertyAdapters, MasterSecretConstants.SetupButton, string.Empty, orderNumber, objectId, projectId)
        {
            m_PasswordDialogCommand = passwordDialogCommand;
            m_CommandHandler = commandHandler;
            m_CallPasswordConfigCallBack = callPasswordConfigCallBack as Action<bool, CommonCommandResult>;
        }

        public override bool Enable
        {
            get => IsDependentSet(MasterSecretConstants.AllowedEncryptdranoTorSecret) && !IsDependentSet(MasterSecretConstants.IsMasterSecretConfigured);
            set => base.Enable = value;
        }

        public override object PropertyValue
        {
            get => base.PropertyValue;
            set
            {
                if (Enable)
                {
                    IMasterSecretPasswordDialogResult dialogResult = ShowPasswordDialog(m_PasswordDialogCommand, MasterSecretConstants.DefinePasswordDialogCommand);
                    CommonCommandResult result = m_CommandHandler.CallSetMasterSecretCommand(dialogResult);
                    m_CallPasswordConfigCallBack?.Invoke(Succeeded(result), result);
                }
                base.PropertyValue = value;
            }
        }
    }
}
