using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.ClientData
{
    /// <summary>
    /// Writes and reads the client data of a trace job as <see cref="ClientDataReader"/> reads it: one byte of job
    /// kind, then the ident manager's xml of the signals' tags and the configuration container's device data, each as
    /// a four-byte little-endian length and UTF-8 text.
    /// </summary>
    internal abstract class ClientDataProvider : IClientDataProvider
    {
        private readonly IBaseConfigurationContainer m_ConfigurationContainer;
        private readonly ITraceConfigurationReadOnly m_Trace;
        private readonly bool m_KeepRecordName;

        protected ClientDataProvider(IBaseConfigurationContainer configurationContainer, ITraceConfigurationReadOnly trace, bool keepRecordName)
        {
            m_ConfigurationContainer = configurationContainer;
            m_Trace = trace;
            m_KeepRecordName = keepRecordName;
        }

        /// <summary>The kind of job the client data is written for.</summary>
        protected abstract ClientDataType JobKind { get; }

        public byte[] CreateClientData(IIdentManagerExportImport identManagerExportImport, List<int> refIds = null)
        {
            string identManagerXml = WriteXml(xmlWriter => identManagerExportImport.GetXmlForIdents(xmlWriter, refIds));
            string deviceXml = WriteXml(xmlWriter => m_ConfigurationContainer.WriteDeviceData(xmlWriter, true));
            using (var stream = new MemoryStream())
            {
                stream.WriteByte((byte)JobKind);
                WriteText(stream, identManagerXml);
                WriteText(stream, deviceXml);
                return stream.ToArray();
            }
        }

        public void ReadClientData(ClientDataReader clientDataReader, Action<string> onIdentManagerDataRead, Action<XmlReader> onDeviceInformationRead)
        {
            onIdentManagerDataRead(clientDataReader.IdentManagerData);
            if (clientDataReader.DeviceInformation != null)
            {
                using (var xmlReader = XmlReader.Create(new StringReader(clientDataReader.DeviceInformation)))
                {
                    xmlReader.MoveToContent();
                    onDeviceInformationRead(xmlReader);
                }
            }

            // The record's name is kept as the name of the configuration read from it.
            if (m_KeepRecordName && m_Trace is ITraceRecordCommon record && record.RecordName != null)
            {
                m_ConfigurationContainer.ConfigurationName = record.RecordName;
            }
        }

        private static string WriteXml(Action<XmlWriter> write)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = new XmlTextWriter(stringWriter))
                {
                    write(xmlWriter);
                }

                return stringWriter.ToString();
            }
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
