namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The command target service provider of the PLC languages (named by BlockEditorLogicBase, BreakpointLogic, ControlCommandDispatcher).
    /// </summary>
    public interface ICommandTargetServiceProvider
    {
        /// <summary>The service of type T for the command; null if there is none.</summary>
        T GetService<T>(Siemens.Automation.CommonServices.ICommand command) where T : class;
    }
}
