/*
 * Handles the command that lets the wizard add a user. Execute takes the CPU core object from the
 * command's "Cpu" argument and builds a user creation dialog through UmcUserDialogFactory with
 * password policies switched on, then shows it modally. When the dialog closes with OK, the
 * created user is added to the command's arguments under "User" for the caller to read back, and
 * the result value is true. Any other outcome gives false. UpdateCommandUI enables the command
 * only for one fixed command ID, while IsResponsible accepts every non-null command.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;         
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Factories;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.CommandTarget
{
    /// <summary>
    /// Adds a new UMAC user or IE user
    /// </summary>
    internal class AddNewUserFromWizardCommandTarget : DlcBase, ICommandTarget
    {
        #region ICommandTarget implementation

        /// <summary>
        /// Returns a fresh instance; the working context is not used, and no state is carried over
        /// because the class keeps none.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return new AddNewUserFromWizardCommandTarget();
        }

        string ICommandTarget.CreateMacro( ICommand command )
        {
            return string.Empty;
        }

        CommandResult ICommandTarget.Execute( ICommand command )
        {
            var userDialogFactory = new UmcUserDialogFactory();

            // If the argument is missing or is not an ICoreObject, cpu is null and
            // CreateUserDialog throws ArgumentNullException.
            var cpu = command.Arguments["Cpu"] as ICoreObject;
            // The true argument turns on password policy checks. The using block disposes the
            // dialog on every path, including the early return inside it.
            using (var dialog = ((IUmcUserDialogFactory)userDialogFactory).CreateUserDialog(cpu, true) as DialogWindow)
            {
                var userDialog = dialog as IUserCreationPasswordDialogWindow;
                // If the created window is not both a DialogWindow and an
                // IUserCreationPasswordDialogWindow, userDialog is null and the method goes on to
                // the false result without showing anything.
                if (userDialog != null && userDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    command.Arguments.Add("User", userDialog.NewUser);

                    return new CommandResult( CommandReturnCodes.Ok )
                    {
                        ReturnValue = true
                    };
                }
            }

            // Cancel and close also report CommandReturnCodes.Ok; only ReturnValue false tells the
            // caller that no user was added.
            return new CommandResult( CommandReturnCodes.Ok )
            {
                ReturnValue = false
            };
        }

        void ICommandTarget.GetDescription( ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText )
        {
            simpleDescription = new MultiLanguageString( string.Empty );
            detailedDescription = new MultiLanguageString( string.Empty );
            tooltipText = new MultiLanguageString( string.Empty );
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior( ICommand command )
        {
            return TargetUndoBehavior.NoUndo;
        }

        bool ICommandTarget.IsResponsible( ICommand command )
        {
            if ( command == null )
            {
                throw new System.ArgumentNullException( "command", "can not be null" );
            }

            // Accepts any command; whether it is enabled is decided in UpdateCommandUI.
            return true;
        }

        bool ICommandTarget.UpdateCommandUI( ICommand command, ICommandUIUpdate updateUi )
        {
            if ( command == null )
            {
                throw new System.ArgumentException( "can not be null", "command" );
            }

            // The returned flag and the Enabled state always match. When updateUi is null, only
            // the flag is returned.
            bool commandUIToggleOn = IsAddNewUserCreationCommand(command);

            if (updateUi != null)
            {
                updateUi.Enabled = commandUIToggleOn;
            }

            return commandUIToggleOn;
        }

        #endregion
        #region Private Methods

        private bool IsAddNewUserCreationCommand(ICommand command)
        {
            return command.CommandID ==
                   "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.CommandTarget";
        }

        #endregion
    }
}
