/*
 * An immutable consistency message template read from the message metadata. It holds the code that
 * identifies it, the format text, its MessageKind, a description and tags. The constructor rejects
 * a null code, format text or description; tags are a value type and need no check. The debugger
 * display shows the code, the class and the format text.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency
{
    using System;
    using System.Diagnostics;

    [DebuggerDisplay("{Code}: [{Class}] {FormatText}")]
    class ConsistencyMessage : IConsistencyMessage
    {
        internal ConsistencyMessage(ICheckConsistencyMessageCode code, string formatText, MessageKind messageClass, string description, ConsistencyMessageTags tags)
        {
            if (code == null)
                throw new ArgumentNullException("code");
            if (formatText == null)
                throw new ArgumentNullException("formatText");
            if (description == null)
                throw new ArgumentNullException("description");
            Code = code;
            FormatText = formatText;
            Class = messageClass;
            Description = description;
            Tags = tags;
        }

        public ICheckConsistencyMessageCode Code { get; private set; }

        public string FormatText { get; private set; }

        public MessageKind Class { get; private set; }

        public string Description { get; private set; }

        public ConsistencyMessageTags Tags { get; private set; }
    }
}
