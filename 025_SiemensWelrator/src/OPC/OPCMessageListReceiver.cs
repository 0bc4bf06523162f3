/*
 * Rebuilds a message list from the XML that OPCMessageListSender.GetData produces and replays it
 * into a feedback context. SetData parses a string, and Deserialize expects the reader on the
 * MessageList element and reads exactly Count Message children. LogMessageList then logs each
 * stored message in order, with its parameters. SetData clears earlier messages first, so a load
 * replaces the list rather than extending it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using System.Globalization;

namespace Siemens.Welrator.OPC
{
    public class OPCMessageListReceiver
    {
        /// <summary>
        /// Names shared with the sender's format: a MessageList element whose Count attribute gives
        /// the number of Message children.
        /// </summary>
        private const string s_MessageListName = "MessageList";
        private const string s_MessageCountName = "Count";

        public void Clear()
        {
            m_Messages.Clear();
        }

        public int Count
        {
            get { return m_Messages.Count; }
        }

        public void Deserialize(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (!reader.IsStartElement(s_MessageListName))
            {
                throw new ArgumentException("Xml reader haas to be placed at the beginning of an 'MessageList' element");
            }

            Clear();

            // A missing Count attribute makes Int32.Parse throw. A count of zero leaves the reader
            // on the MessageList element, which matches the empty element the sender writes for an
            // empty list.
            int messageCount = Int32.Parse(reader.GetAttribute(s_MessageCountName), System.Globalization.CultureInfo.InvariantCulture);

            // deserialize messages
            if (messageCount > 0)
            {
                // go to first message node
                reader.Read();

                // read messages
                for (int i = 0; i < messageCount; i++)
                {
                    // Each Message constructor reads its own attributes and advances the reader,
                    // so the loop never moves the reader itself.
                    Message message = new Message(reader);
                    m_Messages.Add(message);
                }

                // After Count messages the reader must sit on the closing MessageList tag, so
                // extra messages fail here; fewer messages make the Message constructor throw
                // first.
                if (reader.NodeType != XmlNodeType.EndElement || reader.Name != s_MessageListName)
                {
                    throw new ArgumentException("The input stream contains not the correct number of messages");
                }

                // go to next message node
                reader.Read();
            }
        }

        public void SetData(string data)
        {
            Clear();
            // MoveToContent skips the XML declaration and leading whitespace that GetData writes,
            // so Deserialize finds the MessageList element; the finally closes the reader even
            // when parsing throws.
            XmlTextReader reader = SecureXmlTextReader.Create(new System.IO.StringReader(data));

            try
            {
                reader.MoveToContent();
                Deserialize(reader);
            }
            finally
            {
                reader.Close();
            }
        }

        public void LogMessageList(IFeedbackContext feedbackContext, IMessageCell parentCell = null)
        {
            if (feedbackContext == null)
            {
                throw new ArgumentNullException("feedbackContext");
            }
            foreach (Message message in m_Messages)
            {
                MessageCellParameters parameters = null;

                // Messages stored without parameters are logged with null cell parameters; the
                // string array is passed as object[] through array covariance.
                if (message.Parameters != null)
                {
                    object[] objParams = message.Parameters;
                    parameters = new MessageCellParameters(null, objParams); 
                }
         
                // Each message is logged with the default display strategy under its stored
                // service and message IDs, optionally below parentCell.
                feedbackContext.Log(message.ServiceID, message.MessageID, DisplayStrategy.Default, parameters, null, parentCell);
            }
        }

        List<Message> m_Messages = new List<Message>();

        private class Message
        {
            const string s_MessageName = "Message";
            const string s_ServiceIDName = "ServiceID";
            const string s_MessageIDName = "MessageID";
            const string s_ParamCountName = "ParamCount";
            const string s_ParamName = "Param";

            string m_ServiceID;
            string m_MessageID;
            string[] m_Parameters;

            public Message(string serviceId, string messageId, params string[] parameters)
            {
                if (String.IsNullOrEmpty(serviceId))
                {
                    throw new ArgumentException("Invalid service ID");
                }

                if (String.IsNullOrEmpty(messageId))
                {
                    throw new ArgumentException("Invalid message ID");
                }

                m_ServiceID = serviceId;
                m_MessageID = messageId;
                m_Parameters = parameters;
            }

            public Message(XmlReader reader)
            {
                this.Deserialize(reader);
            }

            public string ServiceID
            {
                get
                {
                    return m_ServiceID;
                }
            }

            public string MessageID
            {
                get
                {
                    return m_MessageID;
                }
            }

            public string[] Parameters
            {
                get
                {
                    return m_Parameters;
                }
            }

            public void Serialize(XmlWriter writer)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }

                writer.WriteStartElement(s_MessageName);
                writer.WriteAttributeString(s_ServiceIDName, m_ServiceID);
                writer.WriteAttributeString(s_MessageIDName, m_MessageID);
                // A null parameter array is written as ParamCount 0 and null entries as empty
                // strings, so after a round trip they read back as empty strings rather than null.
                int paramCount = m_Parameters != null ? m_Parameters.Length : 0;
                writer.WriteAttributeString(s_ParamCountName, paramCount.ToString());

                for (int i = 0; i < paramCount; i++)
                {
                    writer.WriteAttributeString(s_ParamName + i.ToString(), m_Parameters[i] != null ? m_Parameters[i] : "");
                }

                writer.WriteEndElement();
            }

            public void Deserialize(XmlReader reader)
            {
                if (reader == null)
                {
                    throw new ArgumentNullException("reader");
                }

                if (!reader.IsStartElement(s_MessageName))
                {
                    throw new ArgumentException("Xml reader haas to be placed at the beginning of an 'Message' element");
                }

                // Attributes are read while the reader is still on the element. The two Read calls
                // at the end then step over the element and one following node. This relies on
                // exactly one node, such as indentation whitespace, lying between consecutive
                // Message elements.
                m_ServiceID = reader.GetAttribute(s_ServiceIDName);
                m_MessageID = reader.GetAttribute(s_MessageIDName);
                int paramCount = Int32.Parse(reader.GetAttribute(s_ParamCountName), System.Globalization.CultureInfo.InvariantCulture);
                // ParamCount 0 yields a null array rather than an empty one, which LogMessageList
                // treats as no parameters; a missing ParamN attribute reads as null.
                m_Parameters = (paramCount == 0) ? null : new String[paramCount];

                for (int i = 0; i < paramCount; i++)
                {
                    m_Parameters[i] = reader.GetAttribute(s_ParamName + i.ToString());
                }

                // go to next Message node
                reader.Read();

                // go to next sibling node
                reader.Read();
            }
        }
    }
}
