/*
 * Returns the stored debug-info blob as text. The whole stream is copied into memory, and each
 * byte is written as a decimal number separated by '-'. DebugInfoProvider.GetDebugInfoData parses
 * this form back into bytes.
 */
using System;
using System.IO;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Debug.DACPrivate;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Debug.DAC
{
    internal class ExternalDebugInfo : IDebugInfoData
    {
        private readonly CoreXmlBlob m_CoreXmlBlob;

        internal ExternalDebugInfo(CoreXmlBlob coreXmlBlob)
        {
            m_CoreXmlBlob = coreXmlBlob ?? throw new ArgumentNullException(nameof(coreXmlBlob));
        }

        string IDebugInfoData.GetDebugInfoData()
        {
            return this.GetBuffer();
        }
        private string GetBuffer()
        {
            byte[] buffer = null;
            using (Stream stream = m_CoreXmlBlob.GetStream(BlobMode.ReadOnly))
            using (var memStream = new MemoryStream())
            {
                stream.CopyTo(memStream);
                buffer = memStream.ToArray();
            }

            return this.GetByteArrayAsString(buffer);
        }

        private string GetByteArrayAsString(byte[] buffer)
        {
            var separator = "-";
            // The bytes {7, 200, 0} become "7-200-0", and an empty blob gives an empty string.
            var strArray = buffer.Select(x => x.ToString()).ToArray();

            return string.Join(separator, strArray);
        }
    }
}
