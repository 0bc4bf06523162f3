namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// The editor page frame of the PLC languages (named by CompareEditorCaptionProvider, PrintingPLBlock).
    /// </summary>
    public interface IEditorPageFrame : Siemens.Automation.FrameApplication.IHierarchyFrame
    {
    }
}
