namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The undo description provider of the PLC languages (named by OpnsUndoDescriptionProvider).
    /// </summary>
    public interface IUndoDescriptionProvider
    {
    }
}
