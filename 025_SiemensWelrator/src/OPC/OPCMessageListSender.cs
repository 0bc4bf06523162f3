/*
 * Collects feedback messages during an export and serializes them into a MessageList XML string
 * that OPCMessageListReceiver can parse back. Log appends a message after checking that the
 * service and message IDs are non-empty, and HasMessages tells the caller whether anything was
 * logged. GetData writes an indented XML document with a Count attribute and one Message element
 * per entry, in logging order. Entries stay until Clear is called, so repeated GetData calls
 * return the same content.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace Siemens.Welrator.OPC
{
    internal class OPCMessageListSender
    {
        private const string s_MessageListName = "MessageList";
        private const string s_MessageCountName = "Count";

        List<Message> m_Messages = new List<Message>();

        /// <summary>
        /// A call with only two arguments resolves to this overload; the message then gets an empty
        /// parameter array and is written with ParamCount 0.
        /// </summary>
        public void Log(string serviceId, string messageId)
        {
            if (String.IsNullOrEmpty(serviceId))
            {
                throw new ArgumentException("Invalid service ID");
            }

            if (String.IsNullOrEmpty(messageId))
            {
                throw new ArgumentException("Invalid message ID");
            }

            m_Messages.Add(new Message(serviceId, messageId)); 
        }

        internal bool HasMessages()
        {
            return (m_Messages != null && m_Messages.Count > 0);
        }

        /// <summary>
        /// A single null argument arrives as an array holding one null, which is written as an
        /// empty Param0. Passing a null array itself stores null, which is written as ParamCount 0.
        /// </summary>
        public void Log(string serviceId, string messageId, params string[] parameters)
        {
            if (String.IsNullOrEmpty(serviceId))
            {
                throw new ArgumentException("Invalid service ID");
            }

            if (String.IsNullOrEmpty(messageId))
            {
                throw new ArgumentException("Invalid message ID");
            }

            m_Messages.Add(new Message(serviceId, messageId, parameters));
        }

        public void Clear()
        {
            m_Messages.Clear();
        }

        /// <summary>
        /// Example: one message with one parameter gives a MessageList element with Count 1 around
        /// a Message element with ServiceID, MessageID, ParamCount 1 and Param0 attributes. An
        /// empty list still writes the MessageList element, with Count 0.
        /// </summary>
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(s_MessageListName);
            writer.WriteAttributeString(s_MessageCountName, m_Messages.Count.ToString());

            for (int i = 0; i < m_Messages.Count; i++)
            {
                m_Messages[i].Serialize(writer);
            }

            writer.WriteEndElement();
        }

        public string GetData()
        {
            // WriteStartDocument emits the XML declaration, and the indented formatting places
            // whitespace between Message elements, which the receiver's two-step reading relies
            // on. Closing the writer in finally flushes it into the buffer before ToString.
            StringWriter buffer = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(buffer);
            writer.Formatting = Formatting.Indented;
            try
            {
                writer.WriteStartDocument();
                Serialize(writer);
                writer.WriteEndDocument();
            }
            finally
            {
                writer.Close();
            }

            return buffer.ToString();
        }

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

            /// <summary>
            /// Repeats the checks done by Log, so this constructor also rejects an empty ID when
            /// called directly.
            /// </summary>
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
            public void Serialize(XmlWriter writer)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }

                writer.WriteStartElement(s_MessageName);
                writer.WriteAttributeString(s_ServiceIDName, m_ServiceID);
                writer.WriteAttributeString(s_MessageIDName, m_MessageID);
                // A null array counts as zero parameters; entries are written as Param0, Param1
                // and so on, with null entries as empty strings.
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

                m_ServiceID = reader.GetAttribute(s_ServiceIDName);
                m_MessageID = reader.GetAttribute(s_MessageIDName);
                // ParamCount 0 gives a null array; the two Read calls at the end step over this
                // element and the single node after it.
                int paramCount = Int32.Parse(reader.GetAttribute(s_ParamCountName), CultureInfo.InvariantCulture);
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
