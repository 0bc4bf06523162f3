/*
 * Mirrors fingerprint bytes into a file while passing them unchanged to a wrapped sink. The
 * constructor empties the file, and each byte-array AddData call appends to it. The file therefore
 * holds the same byte sequence the wrapped sink received. The other AddData overloads throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    internal class FingerPrintFileWriterDataSink : IFingerprintDataSink
    {
        private readonly String m_FileName;
        private readonly IFingerprintDataSink m_OrigDataSink;

        public FingerPrintFileWriterDataSink(String fileName, IFingerprintDataSink origDataSink)
        {
            m_FileName = fileName;
            m_OrigDataSink = origDataSink;
            // FileMode.Create truncates an existing file, so each new sink starts from an empty
            // file rather than continuing an earlier one.
            CreateFile(fileName);
        }

        private static void CreateFile(String file)
        {
            using (File.Open(file, FileMode.Create))
            {
            }
        }

        private void WriteToFile(byte[] data)
        {
            using (var stream = File.Open(m_FileName, FileMode.Append))
            {
                stream.Write(data, 0, data.Length);
            }
        }

        public void AddData(byte[] bufferToAdd)
        {
            // The wrapped sink is fed first, so if it throws, nothing is written to the file for
            // that buffer.
            m_OrigDataSink.AddData(bufferToAdd);
            WriteToFile(bufferToAdd);
        }

        public void AddData(IEnumerable<Stream> buffersToAdd)
        {
            throw new NotSupportedException();
        }

        public void AddData(Action<Stream, CultureInfo> dataProviderCallback)
        {
            throw new NotSupportedException();
        }

        public void AddData(SpecializedDataSource dataSource)
        {
            throw new NotSupportedException();
        }
    }
}
