namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    /// <summary>
    /// Opens the block of a graph step; the dispatcher registers it under its own command id.
    /// </summary>
    internal interface IOpenBlockByGraphStep : IOpenBlock
    {
    }
}
