// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class ClientSubsection: a heading
// of a printout, with its text and level (1 for a chapter, 2 below it).
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class ClientSubsection : ClientContentItem
    {
        public ClientSubsection(string text, int level)
        {
            Text = text;
            Level = level;
        }

        public string Text { get; }

        public int Level { get; }
    }
}
