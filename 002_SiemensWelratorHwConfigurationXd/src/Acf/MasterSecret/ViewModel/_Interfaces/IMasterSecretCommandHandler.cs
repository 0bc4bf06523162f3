/*
 * Declares calls to master secret commands through a common command factory. Set and change take a
 * dialog result and return a command result, and disable takes a dialog result plus a protection
 * flag and returns a bool. Reset takes nothing and returns a bool, and protect-all takes a bool
 * and returns a command result. ShowErrorMessage reports a core text and a message text.
 */
using System.Security;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel._Interfaces
{
    /// <summary>
    /// Interface for Calling Master Secret Commands.
    /// </summary>
    internal interface IMasterSecretCommandHandler
    {
        IHwcnCommonCommandFactory CommonCommandFactory { get; }

        CommonCommandResult CallSetMasterSecretCommand(IMasterSecretPasswordDialogResult dialogResult);

        CommonCommandResult CallChangeMasterSecretCommand(IMasterSecretPasswordDialogResult dialogResult);

        bool CallDisableMasterSecretCommand(IMasterSecretPasswordDialogResult dialogResult,
            bool isProtectPlcConfig);

        bool CallResetSecretPasswordCommand();

        void ShowErrorMessage(string coreText, string messageText);

        CommonCommandResult CallSetProtectAllPlcConfigurationDataCommand(bool protectionOfAllConfiguration);
    }
}
