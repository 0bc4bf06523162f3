// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class BatchLogMessage, as the parts name it:
// one message a library batch or the device updater writes to its batch logger: its class, its text and what it
// is about (may be null).
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.CommonServices.Library
{
    public class BatchLogMessage
    {
        public BatchLogMessage(MessageClass messageClass, MultilingualText text, object context = null)
        {
            MessageClass = messageClass;
            Text = text;
            Context = context;
        }

        public MessageClass MessageClass { get; }

        public MultilingualText Text { get; }

        public object Context { get; }
    }
}
