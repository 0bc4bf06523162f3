namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    /// <summary>
    /// Opens the operand of an assignment; the dispatcher registers it under its own command id.
    /// </summary>
    internal interface IOpenBlockByAssignment : IOpenBlock
    {
    }
}
