namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The editor find replace support of the PLC languages (named by CommandTargetEditorStarterAdapter, Editor, EditorViewFrameCollection).
    /// </summary>
    public interface IEditorFindReplaceSupport
    {
    }
}
