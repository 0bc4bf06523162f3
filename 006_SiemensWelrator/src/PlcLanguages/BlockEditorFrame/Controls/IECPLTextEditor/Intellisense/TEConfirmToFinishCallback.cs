namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>
    /// Finishes the text editor's auto completion with the confirmed solution.
    /// </summary>
    internal delegate void TEConfirmToFinishCallback(IAutoCompleteSolution solution);
}
