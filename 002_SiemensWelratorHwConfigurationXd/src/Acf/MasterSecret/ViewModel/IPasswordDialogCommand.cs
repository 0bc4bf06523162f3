using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    /// <summary>
    /// Interface for Password Dialog Command.
    /// </summary>
    internal interface IPasswordDialogCommand
    {
        /// <summary>
        /// Returns the command for the id without running its work.
        /// </summary>
        ICommand ExecuteCommand(string commandId);
    }
}
