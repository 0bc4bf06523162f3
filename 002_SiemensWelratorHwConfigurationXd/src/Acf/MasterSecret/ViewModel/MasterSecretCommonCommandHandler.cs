/*
 * Runs the master-secret commands for one CPU common module. Each command method creates a typed
 * command from a lazily loaded common-command factory, adds one item for the module and executes
 * it. Set and change treat a null dialog result as a user cancel. Change and disable show a
 * localized error box when the result is not OK, while reset and the protect-all setting only
 * report the result. The handler also starts the security wizard for the module's parent.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel._Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    internal class MasterSecretCommonCommandHandler : IMasterSecretCommandHandler
    {
        readonly ICoreObject m_CpuCommonModule;
        internal MasterSecretCommonCommandHandler(ICoreObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        private IHwcnCommonCommandFactory m_CommonCommandFactory;
        /// <summary>
        /// Loaded from the module's working context on first use and then cached. The as-cast
        /// yields null if the loaded object is not a factory.
        /// </summary>
        public IHwcnCommonCommandFactory CommonCommandFactory
        {
            get
            {
                return m_CommonCommandFactory ?? (m_CommonCommandFactory =
                            GeneralUtilities.GetWorkingContext(m_CpuCommonModule).DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true)
                            as IHwcnCommonCommandFactory);
            }
        }

        /// <summary>
        /// Sets the secret from the dialog's new password. A null dialog result returns
        /// UserCanceled before the factory is touched.
        /// </summary>
        public CommonCommandResult CallSetMasterSecretCommand(IMasterSecretPasswordDialogResult dialogResult)
        {
            if (dialogResult == null)
            {
                return CommonCommandResult.UserCanceled;
            }

            ISetupMasterSecretCommand setMasterSecretCommand =
                CommonCommandFactory.CreateCommand<ISetupMasterSecretCommand>();
            setMasterSecretCommand.AddSetupMasterSecretCommandItem(m_CpuCommonModule,
                dialogResult.NewPassword);
            return setMasterSecretCommand.Execute();
        }

        /// <summary>
        /// Passes both the old and the new password. A result other than OK shows the error box and
        /// is still returned to the caller.
        /// </summary>
        public CommonCommandResult CallChangeMasterSecretCommand(IMasterSecretPasswordDialogResult dialogResult)
        {
            if (dialogResult == null)
            {
                return CommonCommandResult.UserCanceled;
            }
            IChangeMasterSecretCommand command =
                CommonCommandFactory.CreateCommand<IChangeMasterSecretCommand>();
            command.AddChangeMasterSecretCommandItem(m_CpuCommonModule,
               dialogResult.OldPassword, dialogResult.NewPassword);
            CommonCommandResult result = command.Execute();
            if (result != CommonCommandResult.OK)
            {
                ShowErrorMessage("PMSCoreText_Error", "PMSTitleText_Error");
            }
            return result;
        }

        /// <summary>
        /// Unlike set and change, a null dialog result does not cancel here: the command runs with
        /// a null old password. Returns true only for OK.
        /// </summary>
        public bool CallDisableMasterSecretCommand(IMasterSecretPasswordDialogResult dialogResult, bool isProtectPlcConfig)
        {
            IChangeProtectdranoTorSecretCommand command =
            CommonCommandFactory.CreateCommand<IChangeProtectdranoTorSecretCommand>();

            command.AddAllowMasterSecretCommandItem(m_CpuCommonModule,
                dialogResult?.OldPassword, isProtectPlcConfig);

            CommonCommandResult res = command.Execute();
            if (res != CommonCommandResult.OK)
            {
                ShowErrorMessage("PMSCoreText_Error", "PMSTitleText_Error");
            }

            return res == CommonCommandResult.OK;
        }

        /// <summary>
        /// Reset needs no password and shows no error box on failure.
        /// </summary>
        public bool CallResetSecretPasswordCommand()
        {
            IResetMasterSecretCommand command = CommonCommandFactory.CreateCommand<IResetMasterSecretCommand>();
            command.AddResetMasterSecretCommandItem(m_CpuCommonModule);
            CommonCommandResult res = command.Execute();

            return res == CommonCommandResult.OK;
        }

        /// <summary>
        /// All three strings are looked up in MasterSecretResources. With the callers' arguments,
        /// they resolve in the order PMSTitleText_Error, PMSCoreText_Error, PMSTitle_Error, because
        /// messageText is passed first.
        /// </summary>
        public void ShowErrorMessage(string coreText, string messageText)
        {
            MessageBox.Show(
                        new MultiLanguageString(messageText, typeof(MasterSecretResources)).ToString(),
                        new MultiLanguageString(coreText, typeof(MasterSecretResources)).ToString(),
                        new MultiLanguageString("PMSTitle_Error", typeof(MasterSecretResources)).ToString(),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
        }

        /// <summary>
        /// Does nothing when the processor cannot create the wizard command. Otherwise the wizard
        /// gets the module's parent as its object, runs in the view's working context and receives
        /// TriggeredFromPVC set to true.
        /// </summary>
        internal void CallDisplaySecurityWizardCommand(IWorkingContext viewWorkingContext, ICommandProcessor commandProcessor)
        {
            ICommand command = commandProcessor.CreateCommand("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.CommandTarget.OmsSecurityWizardCommandTarget");
            if (command != null)
            {
                command.CommandObjects = new[] { m_CpuCommonModule.GetParent() };
                command.WorkingContext = viewWorkingContext;
                command.Arguments.Add("TriggeredFromPVC", true);
                commandProcessor.Execute(command);
            }
        }

        /// <summary>
        /// Uses the same setup command type as setting the secret, but adds an encrypt-all item
        /// that carries the requested flag.
        /// </summary>
        public CommonCommandResult CallSetProtectAllPlcConfigurationDataCommand(bool protectionOfAllConfiguration)
        {
            ISetupMasterSecretCommand setMasterSecretCommand =
                CommonCommandFactory.CreateCommand<ISetupMasterSecretCommand>();
            setMasterSecretCommand.AddSetMasterSecreteEncryptAllCommandItem(m_CpuCommonModule, protectionOfAllConfiguration);
            return setMasterSecretCommand.Execute();
        }
    }
}
