namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense.SessionInfo
{
    using Siemens.Automation.UI.Controls;

    /// <summary>
    /// Keeps the content and display size of the text editor's auto-completion control from one
    /// session to the next.
    /// </summary>
    public interface IIntellisenseSessionInfoSupport
    {
        void Configure(IAutoCompletionSessionInfoSupport support, IAutoCompletionWindowSettings settings = null);

        void CleanUp();
    }
}
