namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// Does the change a transfer module command stands for, with the value the command was made with; gives
    /// the command's result.
    /// </summary>
    internal delegate object TransferModuleCallback(ICommand command, object argValue);
}
