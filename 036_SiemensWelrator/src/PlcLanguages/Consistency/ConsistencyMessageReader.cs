/*
 * Collects consistency message templates from every metadata stream that the base class reads.
 * ReadMessages creates a fresh reader, lets ReadMetaStreams call OnReadMessage for each Message
 * element, and returns the list built up along the way. Each element can yield up to two templates
 * sharing its local id: a check message from the C element and a repair message from the R
 * element.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    class ConsistencyMessageReader : ConsistencyMessageReaderBase
    {
        private readonly List<IConsistencyMessage> m_Messages;

        private ConsistencyMessageReader()
        {
            m_Messages = new List<IConsistencyMessage>();
        }

        /// <summary>
        /// Each call rereads all the metadata, and the returned object is the reader's own list.
        /// </summary>
        internal static IEnumerable<IConsistencyMessage> ReadMessages()
        {
            var reader = new ConsistencyMessageReader();
            reader.ReadMetaStreams();
            return reader.m_Messages;
        }

        protected override void OnReadMessage(XElement xMessage, int productId, String componentId, String componentScope)
        {
            Int32 localId = TranslateLocalId(xMessage.GetAttributeValue(XmlConstants.LocalIdAttribute));

            // load check-message if defined
            XElement xMessageText = xMessage.Element(ToXName(XmlConstants.CheckMessageTextElement));
            if (xMessageText != null)
            {
                XElement xDescription = xMessage.Element(ToXName(XmlConstants.CheckMessageDescriptionElement));
                ICheckConsistencyMessageCode code = new CheckConsistencyMessageCode(productId, componentId, componentScope, localId, MessageContext.Check);
                // Tags are read only for the check message; the repair message below always gets
                // None.
                ConsistencyMessageTags messageTags = ReadMessageTags(xMessage);
                m_Messages.Add(ReadMessageDetail(xMessageText, xDescription, code, messageTags));
            }

            // load repair message of defined
            XElement xRepairMessageText = xMessage.Element(ToXName(XmlConstants.RepairMessageTextElement));
            if (xRepairMessageText != null)
            {
                XElement xDescription = xMessage.Element(ToXName(XmlConstants.RepairMessageDescriptionElement));
                ICheckConsistencyMessageCode code = new CheckConsistencyMessageCode(productId, componentId, componentScope, localId, MessageContext.Repair);
                m_Messages.Add(ReadMessageDetail(xRepairMessageText, xDescription, code, ConsistencyMessageTags.None));
            }
        }

        private static IConsistencyMessage ReadMessageDetail(XElement xMessageDetail, XElement xDescription, ICheckConsistencyMessageCode code, ConsistencyMessageTags tags)
        {
            var xKind = xMessageDetail.GetAttributeValue(XmlConstants.ClassAttribute);
            var kind = TranslateKind(xKind);
            // A missing description element becomes an empty string, which passes
            // ConsistencyMessage's non-null check. The description is trimmed, but the format text
            // is kept exactly as written.
            var description = xDescription != null ? xDescription.Value.Trim() : String.Empty;

            var message = new ConsistencyMessage(code, xMessageDetail.Value, kind, description, tags);
            return message;
        }

        private static ConsistencyMessageTags ReadMessageTags(XElement xMessage)
        {
            var tags = ConsistencyMessageTags.None;

            var messageTags = xMessage.Elements(ToXName(XmlConstants.MessageTagElement));
            foreach (var messageTag in messageTags)
            {
                // Each MessageTag value names one flag, and the flags are ORed, so tags A and B
                // give A | B. No tags give None. A name that is not in ConsistencyMessageTags
                // makes Enum.Parse throw ArgumentException, which aborts the read.
                tags |= (ConsistencyMessageTags)Enum.Parse(typeof(ConsistencyMessageTags), messageTag.Value.Trim());
            }

            return tags;
        }
    }
}
