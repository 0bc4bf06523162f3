/*
 * Reads a MakeModel as JSON through Newtonsoft.Json from a blob that the injected services
 * provide. The services also say whether the blob is initialized and supply the make model
 * version. Read returns a new, empty MakeModel when no initialized blob exists. Otherwise it opens
 * a stream reader and a JSON reader on the blob's stream. It keeps both readers in fields until
 * Dispose closes them.
 */
using System;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DACPrivate.Data;
using Newtonsoft.Json;
using Siemens.Welrator.Lang.Infrastructure.Bootstrap;

namespace Siemens.Welrator.Lang.Build.DAC.TIA
{
    internal class JsonMakeModelReader : DACPrivate.IMakeModelReader
    {
         internal interface IServices
        {
            CoreBlob GetOrCreateBlob();
            bool HasInitializedBlob();
            Guid GetMakeModelVersion();
        }
        
        private readonly IServices m_Services;
        private readonly JsonSerializer m_Serializer;
        private StreamReader m_StreamReader;
        private JsonTextReader m_JsonTextReader;

        public JsonMakeModelReader(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
            m_Serializer = new JsonSerializer();
        }

        public void Dispose()
        {
            m_JsonTextReader?.Close();
            m_StreamReader?.Dispose();
        }
        
        public MakeModel Read()
        {
            // An uninitialized blob is never opened, so this path leaves no readers for Dispose to
            // close.
            if (!m_Services.HasInitializedBlob())
            {
                return new MakeModel();
            }

            // These readers stay open after Read returns, and each later Read overwrites the
            // fields, so Dispose closes only the readers of the most recent call.
            m_StreamReader = new StreamReader(m_Services.GetOrCreateBlob().GetStream());
            m_JsonTextReader = new JsonTextReader(m_StreamReader);
            // The null fallback means callers never receive null, for example when the blob holds
            // the JSON literal null.
            return m_Serializer.Deserialize<MakeModel>(m_JsonTextReader) ?? new MakeModel();
        }

        Guid DACPrivate.IMakeModelReader.MakeModelVersion()
        {
            return m_Services.GetMakeModelVersion();
        }

        /// <summary>
        /// Asks the services on every access rather than caching the answer.
        /// </summary>
        public bool IsInitialized => m_Services.HasInitializedBlob();
    }
}
