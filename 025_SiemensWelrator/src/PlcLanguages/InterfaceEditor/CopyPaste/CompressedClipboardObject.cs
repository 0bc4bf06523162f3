/*
 * Wraps another clipboard formattable and stores its XML as bytes compressed through
 * ZlibDeflateStream, written in Base64 inside a CDATA section. Render runs a fixed sequence.
 * PrepareXmlWriter chains an XmlWriter onto a compression stream over a memory stream, and the
 * wrapped object renders into that writer. FinishXmlWriter then flushes and rewinds, ReadStream
 * copies the bytes out, and CloseStreams drops the stream fields. ObjectResolver and Type are
 * taken unchanged from the wrapped object.
 */
using System.IO;
using System.IO.Compression;
using System.Xml;
using System;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.Compression;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    public class CompressedClipboardObject : IClipboardFormattable
    {
        /// <summary>
        /// Works only when the wrapped object is a BlockInterfaceNavigatorClipboardObject.
        /// </summary>
        public MemberData MemberData => (m_Formattable as BlockInterfaceNavigatorClipboardObject).MemberData;

        public CompressedClipboardObject(IClipboardFormattable formattable)
        {
            m_Formattable = formattable;
        }

        public void Render(XmlWriter objectDescription)
        {
            if (objectDescription == null)
            {
                throw new ArgumentNullException(nameof(objectDescription));
            }
            var dataString = GetBase64CodedCompressedXmlData();
            // Base64 text never contains the "]]>" sequence, so it fits in CDATA without escaping.
            objectDescription.WriteCData(dataString);
        }

        public string ObjectResolver => m_Formattable.ObjectResolver;

        public string Type => m_Formattable.Type;

        private string GetBase64CodedCompressedXmlData()
        {
            return ConvertToBase64(GetCompressedXmlData());
        }

        private void CloseStreams()
        {
            m_CompressedData.Close();
            m_CompressedData = null;
            m_CompressionStream.Close();
            m_CompressionStream = null;
            m_XmlWriter.Close();
            m_XmlWriter.Dispose();
            m_XmlWriter = null;
        }

        private static string ConvertToBase64(byte[] buffer)
        {
            return Convert.ToBase64String(buffer);
        }

        private byte[] GetCompressedXmlData()
        {
            PrepareXmlWriter();

            m_Formattable.Render(m_XmlWriter);

            FinishXmlWriter();

            var compressedData = CompressedXmlData();
            CloseStreams();

            return compressedData;
        }

        private byte[] CompressedXmlData()
        {
            return ReadStream();
        }

        private byte[] ReadStream()
        {
            // The stream has already been rewound to 0, so one Read of Length bytes copies the
            // whole compressed payload.
            var buffer = new byte[(int)m_CompressedData.Length];
            m_CompressedData.Read(buffer, 0, (int)m_CompressedData.Length);
            return buffer;
        }

        private void FinishXmlWriter()
        {
            // Closing the writer and then the compression stream pushes all pending compressed
            // bytes into the memory stream before it is rewound for ReadStream.
            m_XmlWriter.Close();
            m_CompressionStream.Close();
            m_CompressedData.Seek(0, SeekOrigin.Begin);
        }

        private void PrepareXmlWriter()
        {
            m_CompressedData = CreateMemoryStream();
            m_CompressionStream = CreateCompressedStream(m_CompressedData);
            m_XmlWriter = XmlWriter.Create(m_CompressionStream);
        }

        private ZlibDeflateStream CreateCompressedStream(Stream stream)
        {
            return new ZlibDeflateStream(stream, CompressionMode.Compress, true);
        }

        private Stream CreateMemoryStream()
        {
            return new MemoryStream();
        }

        /// <summary>
        /// The three stream fields exist only during one Render call, so one instance must not
        /// render on two threads at once.
        /// </summary>
        private readonly IClipboardFormattable m_Formattable;
        private Stream m_CompressedData;
        private ZlibDeflateStream m_CompressionStream;
        private XmlWriter m_XmlWriter;
    }
}
