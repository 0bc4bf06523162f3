namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// What an editor is opened for: normal editing, or one side of a comparison.
    /// </summary>
    public enum EditorMode
    {
        Normal,
        CompareSource,
        CompareTarget,
        Offline,
        InProject
    }
}
