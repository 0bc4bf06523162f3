namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The command target service provider of the PLC languages (named by BlockEditorLogicBase, BreakpointLogic, ControlCommandDispatcher).
    /// </summary>
    public interface ICommandTargetServiceProvider
    {
    }
}
