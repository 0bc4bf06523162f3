namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Whether the block editor logic is busy.
    /// </summary>
    public enum BlockEditorLogicState
    {
        Idle,
        Working
    }
}
