/*
 * Decides how a stored debug-info blob is read and how debug-info text is turned back into bytes.
 * The blob is copied into memory and its first four bytes are compared with a fixed header: a
 * match selects ExternalDebugInfo, anything else DefaultDebugInfo. In the other direction, text
 * that starts with the header's dash-joined form is parsed back into raw bytes, and any other text
 * is UTF-8 encoded and compressed by the supplied IFRManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Debug.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Debug.DAC
{
    internal class DebugInfoProvider : IDebugInfoProvider
    {
        /// <summary>
        /// Dash-joined decimal form of m_AxDebugInfoHeaderBuffer, as GetByteArrayAsString renders
        /// it, used for prefix checks on text.
        /// </summary>
        private const string m_AxDebugInfoHeader = "65-88-0-0";
        private readonly byte[] m_AxDebugInfoHeaderBuffer = new byte[] { 65, 88, 0, 0 };

        [Inject]
        internal DebugInfoProvider() { }

        IDebugInfoData IDebugInfoProvider.GetDebugInfo(IDebugInfoMemento debugInfoMemento)
        {
            var xmlBlob = debugInfoMemento.DebugInfo;
            var headerBuffer = this.GetBuffer(xmlBlob);

            // An empty blob yields an empty buffer, which fails the comparison and falls back to
            // DefaultDebugInfo.
            return this.IsAxDebugInfoHeader(headerBuffer)
                ? new ExternalDebugInfo(xmlBlob)
                : (IDebugInfoData)new DefaultDebugInfo(xmlBlob);
        }

        bool IDebugInfoProvider.IsExternalDebugInfoHeader(IDebugInfoMemento debugInfoMemento)
        {
            var xmlBlob = debugInfoMemento.DebugInfo;
            var headerBuffer = this.GetBuffer(xmlBlob);
            return this.IsAxDebugInfoHeader(headerBuffer);
        }

        bool IDebugInfoProvider.TryGetExternalBuffer(IDebugInfoMemento debugInfoMemento, out string buffer)
        {
            var xmlBlob = debugInfoMemento.DebugInfo;
            // The out value receives the whole blob as dash-joined text even when the method
            // returns false.
            buffer = this.GetStringBuffer(xmlBlob);
            return this.IsExternalDebugInfoHeader(buffer);
        }

        bool IDebugInfoProvider.IsExternalDebugInfoHeader(byte[] debugInfo)
        {
            // The whole array is rendered, so the prefix test matches only when the first four
            // bytes equal the header.
            var headerAsString = this.GetByteArrayAsString(debugInfo);

            return this.IsExternalDebugInfoHeader(headerAsString);
        }

        byte[] IDebugInfoProvider.GetDebugInfoData(string debugInfo, IFRManager ifrManager)
        {
            if (string.IsNullOrEmpty(debugInfo))
            {
                return Array.Empty<byte>();
            }

            if (this.IsExternalDebugInfoHeader(debugInfo))
            {
                // Reverses the ExternalDebugInfo rendering: "65-88-0-0-7" splits into five decimal
                // parts and parses to the bytes {65, 88, 0, 0, 7}.
                return debugInfo.Split('-').Select(b => Convert.ToByte(b)).ToArray();
            }

            // Any other non-empty text is encoded as UTF-8 and compressed by ifrManager under
            // DictTypes.DCOM_XML.
            return ifrManager.CompressByteArray(DictTypes.DCOM_XML, Encoding.UTF8.GetBytes(debugInfo));
        }

        private bool IsExternalDebugInfoHeader(string buffer)
        {
            // Null never matches, and empty text fails StartsWith.
            return buffer != null && buffer.StartsWith(m_AxDebugInfoHeader);
        }

        private string GetStringBuffer(CoreXmlBlob coreXmlBlob)
        {
            byte[] buffer = null;
            using (Stream stream = coreXmlBlob.GetStream(BlobMode.ReadOnly))
            using (var memStream = new MemoryStream())
            {
                stream.CopyTo(memStream);
                buffer = memStream.ToArray();
            }

            return GetByteArrayAsString(buffer);
        }

        private byte[] GetBuffer(CoreXmlBlob coreXmlBlob)
        {
            byte[] buffer = null;
            using (Stream stream = coreXmlBlob.GetStream(BlobMode.ReadOnly))
            using (var memStream = new MemoryStream())
            {
                stream.CopyTo(memStream);
                buffer = memStream.ToArray();
            }

            // we only want the first four bytes to indicate whether we deal with the special AX debug info
            var headerBuffer = new byte[4];
            if (buffer != null && buffer.Length > 0)
            {
                Array.Copy(buffer, headerBuffer, 4);
                return headerBuffer;
            }

            return buffer;
        }

        private string GetByteArrayAsString(byte[] buffer)
        {
            var sb = new StringBuilder();

            // Joins the decimal values with '-' and adds no trailing separator: {1, 22, 3} becomes
            // "1-22-3", and an empty array becomes an empty string.
            for (int i = 0; i < buffer.Length; i++)
            {
                sb.Append(buffer[i]);

                if (i != buffer.Length - 1)
                {
                    sb.Append('-');
                }
            }

            return sb.ToString();
        }

        private bool IsAxDebugInfoHeader(byte[] buffer)
        {
            // Requires exactly four equal elements, so the empty buffer from an empty blob fails.
            return buffer.SequenceEqual(m_AxDebugInfoHeaderBuffer);
        }
    }
}
