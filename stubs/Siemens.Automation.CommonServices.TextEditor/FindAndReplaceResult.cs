// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor class FindAndReplaceResult, the
// return value of the text editor's find and replace commands: whether the text was found, and how many
// occurrences a replace changed.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class FindAndReplaceResult
    {
        public FindAndReplaceResult(bool stringFound, int numberOfItemsReplaced)
        {
            this.stringFound = stringFound;
            NumberOfItemsReplaced = numberOfItemsReplaced;
        }

        public readonly bool stringFound;

        public int NumberOfItemsReplaced { get; }
    }
}
