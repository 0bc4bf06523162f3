namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// The editor starter of code blocks (OB, FB, FC), as its base assembles it, with the code block editor's view frames;
    /// the editor starter meta of the block editor frame (Data\IECPL\BlockEditorFrame\EditorStarter) names it for them, by
    /// its id Siemens.Welrator.PlcLanguages.BlockEditorFrame.CodeBlockEditorStarter.
    /// </summary>
    internal sealed class CodeBlockEditorStarterDlc : CodeBlockEditorStarterDlcBase
    {
        protected override void AssembleEditorStarter(EditorStarterBuilder editorStarterBuilder)
        {
            base.AssembleEditorStarter(editorStarterBuilder);
            editorStarterBuilder.SetEditorViewFrameFactory(new EditorViewFrameFactoryCommandDecorator(new CodeBlockEditorViewFrameFactory()));
        }
    }
}
