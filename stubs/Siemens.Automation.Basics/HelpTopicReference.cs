// Stands in for the host framework's Siemens.Automation.Basics class HelpTopicReference: a topic of the
// online help, named by its help file and context id.
namespace Siemens.Automation.Basics
{
    public class HelpTopicReference
    {
        public HelpTopicReference()
        {
        }

        public HelpTopicReference(string helpFileName, int contextId)
        {
            HelpFileName = helpFileName;
            ContextId = contextId;
        }

        public string HelpFileName { get; }

        public int ContextId { get; }
    }
}
