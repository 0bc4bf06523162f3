/*
 * Handles commands that define, change and remove the fail-safe password of a controller.
 * OnPostAttach registers the password service and the safety UMAC service. Execute turns all three
 * commands into an Unknown result while UMAC reports the project as protected. Each handler names
 * the arguments it needs, turns the ControllerTarget argument into an IFCpu through the factory,
 * and then calls the password service. GetDescription builds the same factory object to put the
 * controller's name into the message, so even a description needs a ControllerTarget argument.
 */
using System;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Core.AccessControl;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Core.CommandTarget
{
    internal class ProtectionCommandTarget : CommandTargetBase, ICommandTarget
    {
        // Methods
        protected override void OnPostAttach()
        {
            base.Register<IFailsafePassword>(Dlcs.FailsafePasswordService);
            base.Register<ISafetyUmac>(Dlcs.SafetyUmacServiceDlc);
        }

        string ICommandTarget.CreateMacro(ICommand command) => 
            null;

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            var returnValue = new CommandResult(CommandReturnCodes.Unknown);
            // When the project is protected, no handler runs and the Unknown result goes back
            // unchanged.
            if (Resolve<ISafetyUmac>().IsProjectProtected)
                return returnValue;
            switch (command.CommandID)
            {
                case "S7FP.DefinePassword":
                    returnValue = DefinePassword(command);
                    break;

                case "S7FP.ModifyPassword":
                    returnValue = ModifyPassword(command);
                    break;

                case "S7FP.RemovePassword":
                    returnValue = RemovePassword(command);
                    break;
            }
            return returnValue;
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            // IDs outside the switch leave all three descriptions null, not empty.
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
            // The CPU is created before the ID is checked, so this runs for any command passed in.
            var cpu = FailsafeObjectFactory.Create<ICpuBase>(GetControllerTarget(command));
            string name = cpu.Name;
            switch (command.CommandID)
            {
                case "S7FP.DefinePassword":
                    // The controller name fills the same message key for all three outputs.
                    simpleDescription = new MultiLanguageString("MsgDefinePassword",typeof(FailsafePasswordService), (object)name);
                    detailedDescription = new MultiLanguageString("MsgDefinePassword", typeof(FailsafePasswordService), (object)name);
                    tooltipText = new MultiLanguageString("MsgDefinePassword", typeof(FailsafePasswordService), (object)name);
                    return;

                case "S7FP.ModifyPassword":
                    simpleDescription = new MultiLanguageString("MsgChangePassword", typeof(FailsafePasswordService), (object)name);
                    detailedDescription = new MultiLanguageString("MsgChangePassword", typeof(FailsafePasswordService), (object)name);
                    tooltipText = new MultiLanguageString("MsgChangePassword", typeof(FailsafePasswordService), (object)name);
                    return;

                case "S7FP.RemovePassword":
                    simpleDescription = new MultiLanguageString("MsgRevokePassword", typeof(FailsafePasswordService), (object)name);
                    detailedDescription = new MultiLanguageString("MsgRevokePassword", typeof(FailsafePasswordService), (object)name);
                    tooltipText = new MultiLanguageString("MsgRevokePassword", typeof(FailsafePasswordService), (object)name);
                    return;
            }
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command) => 
            TargetUndoBehavior.Undoable;

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            bool isResponsible = false;
            string str = command.CommandID;
            // These three IDs must match the cases in the Execute switch.
            if (((str == "S7FP.DefinePassword") || (str == "S7FP.ModifyPassword")) || (str == "S7FP.RemovePassword"))
                isResponsible = true;
            return isResponsible;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => 
            false;

        // Properties
        private IFailsafePassword FailsafePassword =>Resolve<IFailsafePassword>();

        private ProtectionCommandTarget()
        {
        }

        // Methods
        private SecureString GetCurrentPassword(ICommand command) =>
            GetArgument<SecureString>(command, "CurrentPassword");

        private SecureString GetNewPassword(ICommand command) =>
            GetArgument<SecureString>(command, "NewPassword");

        /// <summary>
        /// The result code starts as Ok, and any failure in the service calls comes back as an
        /// exception rather than a different code.
        /// </summary>
        private CommandResult ModifyPassword(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Ok);
            // Lists the three argument keys this handler reads.
            ValidateArguments(command, "ControllerTarget", "CurrentPassword", "NewPassword");
            IFCpu arg = base.FailsafeObjectFactory.Create<IFCpu>(GetControllerTarget(command));
            SecureString currentPassword = GetCurrentPassword(command);
            SecureString newPassword = GetNewPassword(command);
            // The new password comes before the current one in this call.
            FailsafePassword.ChangePassword(arg, newPassword, currentPassword);
            // Set only after ChangePassword returns, so a thrown exception leaves no result.
            result.ReturnValue=true;
            return result;
        }

        private CommandResult DefinePassword(ICommand command)
        {
            var returnObject = new CommandResult(CommandReturnCodes.Ok);
            // Defining a password reads the CurrentPassword argument as the password to create.
            ValidateArguments(command, "ControllerTarget", "CurrentPassword");
            IFCpu arg = FailsafeObjectFactory.Create<IFCpu>(GetControllerTarget(command));
            var currentPassword = GetCurrentPassword(command);
            FailsafePassword.CreatePassword(arg, currentPassword);
            returnObject.ReturnValue = true;
            return returnObject;
        }

        private CommandResult RemovePassword(ICommand command)
        {
            var returnObject = new CommandResult(CommandReturnCodes.Ok);
            ValidateArguments(command, "ControllerTarget", "CurrentPassword");
            IFCpu arg = FailsafeObjectFactory.Create<IFCpu>(GetControllerTarget(command));
            // The code is Ok even when the check fails. For example, a wrong current password
            // gives a ReturnValue of false and nothing is revoked.
            returnObject.ReturnValue = FailsafePassword.CheckPassword(arg, GetCurrentPassword(command));
            // The password is revoked only after the check above has passed.
            if ((bool)returnObject.ReturnValue)
                FailsafePassword.RevokePassword(arg);
            return returnObject;
        }
    }
}
