// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLIIntellisenseProvider, as the PLC languages name it:
// the auto-completion of a text view (PLITextView.IntellisenseProvider), set up by the editor that shows the view.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLIIntellisenseProvider
    {
        /// <summary>Sets the auto-completion up for the view's text (library blocks get their own handling where asked).</summary>
        void Init(bool specialHandlingOfLibraryBlocks);
    }
}
