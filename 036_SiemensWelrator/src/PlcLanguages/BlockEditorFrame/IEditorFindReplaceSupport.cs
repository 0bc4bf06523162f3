namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The editor find replace support of the PLC languages (named by CommandTargetEditorStarterAdapter, Editor, EditorViewFrameCollection).
    /// </summary>
    public interface IEditorFindReplaceSupport
    {
        /// <summary>Limits find and replace to the views of the frames now visible (after a view was switched).</summary>
        void InitFindReplaceControllerWhileSwitching();

        /// <summary>Binds the list of recent search terms to the main view frame.</summary>
        void InitFindReplaceMruService(Siemens.Automation.FrameApplication.IViewFrame mainViewFrame);
    }
}
