/*
 * Serializes a MakeModel to JSON into an in-memory buffer and copies that buffer into the blob
 * from the services. It then hands the blob back and records a freshly generated Guid as the make
 * model version, which Write also returns. The memory stream, stream writer and JSON writer are
 * created once in the constructor and reused by every Write until Dispose.
 */
using System;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DACPrivate.Data;
using Newtonsoft.Json;

namespace Siemens.Welrator.Lang.Build.DAC.TIA
{
    internal class JsonMakeModelWriter : DACPrivate.IMakeModelWriter
    {
        internal interface IServices
        {
            CoreBlob GetOrCreateBlob();
            void SetBlob(CoreBlob blob);
            void SetMakeModelVersion(Guid makeModelVersion);
        }
        
        private readonly IServices m_Services;
        private readonly StreamWriter m_StreamWriter;
        private readonly MemoryStream m_MemoryStream;
        private readonly JsonSerializer m_JsonSerializer;
        private readonly JsonTextWriter m_JsonTextWriter;

        public JsonMakeModelWriter(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
            m_JsonSerializer = new JsonSerializer();
            m_MemoryStream = new MemoryStream();
            m_StreamWriter = new StreamWriter(m_MemoryStream);
            m_JsonTextWriter = new JsonTextWriter(m_StreamWriter);
        }
        
        public void Dispose()
        {
            m_MemoryStream.Dispose();
            m_JsonTextWriter.Close();
            m_StreamWriter.Dispose();
        }

        public Guid Write(MakeModel data)
        {
            m_JsonSerializer.Serialize(m_JsonTextWriter, data);
            // Pushes the text buffered in the StreamWriter into the memory stream; without it the
            // blob could receive only part of the JSON or nothing.
            m_StreamWriter.Flush();
            // Rewinds the buffer so WriteFromStream copies from the start instead of from the end
            // just written.
            m_MemoryStream.Position = 0;

            var blob = m_Services.GetOrCreateBlob();
            blob.WriteFromStream(m_MemoryStream);
            m_Services.SetBlob(blob);

            // A new Guid is produced on every Write, even when the serialized model is the same as
            // before.
            var newMakeModelVersion = Guid.NewGuid();
            m_Services.SetMakeModelVersion(newMakeModelVersion);
            return newMakeModelVersion;
        }
    }
}
