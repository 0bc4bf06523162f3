/*
 * Collects export errors in one static list shared by every caller and writes them out as XML at
 * the end. LogError only appends; WriteCollectedErrors writes one element per error into a file
 * named after the given name plus .error, and empties the list once all errors are written.
 */
using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal static class OpcXmlExporterErrorCollector
    {
        private struct OpcError
        {
            public OpcError(string t, string e)
            {
                m_Type = t;
                m_Message = e;
            }

            public string Type
            {
                get { return m_Type; }
            }

            public string Message
            {
                get { return m_Message; }
            }

            private readonly string m_Type;
            private readonly string m_Message;
        }

        public static void LogError(string errorType, string errorMessage)
        {
            m_ErrorMessages.Add(new OpcError(errorType, errorMessage));
        }

        public static void WriteCollectedErrors(string errorFileName)
        {
            if (string.IsNullOrEmpty(errorFileName))
            {
                throw new ArgumentNullException("errorFileName");
            }

            if (m_ErrorMessages.Count == 0)
            {
                // do not write empty file
                return;
            }

            string fileName = errorFileName + ".error";

            try
            {
                string s = fileName;
                // ConformanceLevel.Auto lets the errors be written as several top-level elements
                // with no enclosing root element.
                var settings = new XmlWriterSettings
                {
                    Encoding = Encoding.UTF8,
                    Indent = true,
                    IndentChars = "    ",
                    ConformanceLevel = ConformanceLevel.Auto
                };
                using (var writer = XmlWriter.Create(s, settings))
                {
                    foreach (var message in m_ErrorMessages)
                    {
                        // The error type becomes the element name, so it has to be a valid XML
                        // name; the message is written as escaped text.
                        writer.WriteStartElement(message.Type);
                        writer.WriteString(message.Message);
                        writer.WriteEndElement();
                    }

                    // The list is cleared only after every element is written, so if an
                    // IOException is raised the errors stay in the list for a later call.
                    m_ErrorMessages.Clear();
                }
            }
            catch (System.IO.IOException ex)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED, new MultilingualText[] { "IOException has occured while reporting Export errors!" }, ex);
            }
        }

        private static IList<OpcError> m_ErrorMessages = new List<OpcError>();
    }
}
