namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
    /// <summary>
    /// Where the editor logic stands in its disposal: in use (the default), being disposed, disposed (BlockEditorLogicBase
    /// disposes once).
    /// </summary>
    internal enum ObjectState
    {
        InUse,
        Disposing,
        Disposed
    }
}
