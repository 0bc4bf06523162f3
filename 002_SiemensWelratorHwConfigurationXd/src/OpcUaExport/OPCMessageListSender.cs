using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	/// <summary>
	/// Helper class to hold a list of messages to send to the server.
	/// 
	/// The list is serialized to XML.
	/// </summary>
	class OPCMessageListSender
	{
		#region private members

		/// <summary>
		/// list of messages
		/// </summary>
		private List<Message> m_Messages = new List<Message>();

		// these attribute names must not be changed because they are used also by the server side
		private const string s_MessageListName = "MessageList";
		private const string s_MessageCountName = "Count";

		#endregion

		#region public methods

		/// <summary>
		/// The first overload is only needed for calls without parameters; both reject a null or
		/// empty id before anything is added, so the list never holds an entry without ids.
		/// </summary>
		public bool HasMessages()
		{
			return (m_Messages.Count > 0);
		}

		/// <summary>
		/// Add a message to the message list without any parameters.
		/// </summary>
		/// <param name="serviceId">The service id of the message.</param>
		/// <param name="messageId">The message id of the message.</param>
		public void Log(string serviceId, string messageId)
		{
			if (string.IsNullOrEmpty(serviceId))
				throw new ArgumentException("Invalid service ID");
			if (string.IsNullOrEmpty(messageId))
				throw new ArgumentException("Invalid message ID");

			m_Messages.Add(new Message(serviceId, messageId));
		}

		/// <summary>
		/// Add a message (including strings as additional information) to the message list. 
		/// </summary>
		/// <param name="serviceId">The service id of the message.</param>
		/// <param name="messageId">The message id of the message.</param>
		/// <param name="parameters">Parameters passed to the message.</param>
		public void Log(string serviceId, string messageId, params string[] parameters)
		{
			if (string.IsNullOrEmpty(serviceId))
				throw new ArgumentException("Invalid service ID");
			if (string.IsNullOrEmpty(messageId))
				throw new ArgumentException("Invalid message ID");

			m_Messages.Add(new Message(serviceId, messageId, parameters));
		}

		/// <summary>
		/// Empty the message list.
		/// </summary>
		public void Clear()
		{
			m_Messages.Clear();
		}

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(s_MessageListName);
			// The server reads this Count attribute, so it must equal the number of Message
			// elements written below, in the same order.
			writer.WriteAttributeString(s_MessageCountName, m_Messages.Count.ToString());
			for (int i = 0; i < m_Messages.Count; i++)
			{
				m_Messages[i].Serialize(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Get the message list as string
		/// </summary>
		/// <returns>The message list as string</returns>
		public string GetData()
		{
			// The XML declaration takes its encoding from the StringWriter, so the returned text
			// declares UTF-16.
			StringWriter dataStringBuilder = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(dataStringBuilder);
			writer.Formatting = Formatting.Indented;
			try
			{
				writer.WriteStartDocument();
				this.Serialize(writer);
				writer.WriteEndDocument();
			}
			finally
			{
				// Closing in finally flushes the writer, so ToString sees the whole document even
				// if Serialize throws part way.
				writer.Close();
			}
			return dataStringBuilder.ToString();
		}
		#endregion

		#region helper classes
		
		/// <summary>
		/// Storage for a message to send to the server.
		/// </summary>
		private class Message
		{

			// these attribute names must not be changed because they are used also by the server side
			private const string s_MessageName = "Message";
			private const string s_ServiceIDName = "ServiceID";
			private const string s_MessageIDName = "MessageID";
			private const string s_ParamCountName = "ParamCount";
			private const string s_ParamName = "Param";

			#region private members

			private string m_ServiceID;
			private string m_MessageID;
			private string[] m_Parameters;

			#endregion

			#region construktor/destruktor

			public Message(string serviceId, string messageId, params string[] parameters)
			{
				if (string.IsNullOrEmpty(serviceId))
					throw new ArgumentException("Invalid service ID");
				if (string.IsNullOrEmpty(messageId))
					throw new ArgumentException("Invalid message ID");

				m_ServiceID = serviceId;
				m_MessageID = messageId;
				m_Parameters = parameters;
			}

			public Message(XmlReader reader)
			{
				Deserialize(reader);
			}

			#endregion

			#region methodes

			/// <summary>
			/// Parameters become numbered attributes on one element. Example: two parameters give
			/// ParamCount="2" Param0="..." Param1="...".
			/// </summary>
			public void Serialize(XmlWriter writer)
			{
				if (writer == null)
				{
					throw new ArgumentNullException("writer");
				}

				writer.WriteStartElement(s_MessageName);
				writer.WriteAttributeString(s_ServiceIDName, m_ServiceID);
				writer.WriteAttributeString(s_MessageIDName, m_MessageID);
				int nParameterCount = m_Parameters != null ? m_Parameters.Length : 0;
				writer.WriteAttributeString(s_ParamCountName, nParameterCount.ToString());
				for (int i = 0; i < nParameterCount; i++)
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

				// read the message header;
				m_ServiceID = reader.GetAttribute(s_ServiceIDName);
				m_MessageID = reader.GetAttribute(s_MessageIDName);
				// ParamCount must be present and a valid integer, otherwise int.Parse throws. A
				// count of 0 gives a null array, so an empty parameter array does not come back as
				// empty.
				int nParameterCount = int.Parse(reader.GetAttribute(s_ParamCountName), CultureInfo.InvariantCulture);
				m_Parameters = nParameterCount == 0 ? null : new string[nParameterCount];
				for (int i = 0; i < nParameterCount; i++)
				{
					// A null parameter written as "" reads back as "", not null.
					m_Parameters[i] = reader.GetAttribute(s_ParamName + i.ToString());
				}
				// read the element "Message" and go to the next element
				reader.Read();
				reader.Read();
			}

			#endregion
		}

		#endregion
	}
}
