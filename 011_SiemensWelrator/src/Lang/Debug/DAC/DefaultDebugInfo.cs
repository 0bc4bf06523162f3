/*
 * Reads the stored debug-info blob as text and returns it as one string. A StreamReader decodes
 * the blob stream in blocks of up to 40000 characters, and each block is appended to a
 * PEStringBuilder that is created with a chunk-count hint.
 */
using System;
using System.IO;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Debug.DACPrivate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Debug.DAC
{
    internal class DefaultDebugInfo : IDebugInfoData
    {
        private const int c_ChunkSize = 40000;

        private readonly CoreXmlBlob m_CoreXmlBlob;

        internal DefaultDebugInfo(CoreXmlBlob coreXmlBlob)
        {
            m_CoreXmlBlob = coreXmlBlob ?? throw new System.ArgumentNullException(nameof(coreXmlBlob));
        }

        string IDebugInfoData.GetDebugInfoData()
        {
            using (Stream dstStream = m_CoreXmlBlob.GetStream(BlobMode.ReadOnly))
            {
                var length = m_CoreXmlBlob.Length;
                using (var reader = new StreamReader(dstStream))
                {
                    // Integer division plus one: a blob length of 100000 gives 100000 / 40000 + 1
                    // = 3.
                    var max = (length / c_ChunkSize) + 1;

                    PEStringBuilder builder = new PEStringBuilder((int)max);
                    char[] buffer = new char[c_ChunkSize];
                    int result;

                    // ReadBlock returns 0 only at the end of the stream, which ends the loop, and
                    // the last block may be shorter than the buffer.
                    while ((result = reader.ReadBlock(buffer, 0, c_ChunkSize)) > 0)
                    {
                        // ReadBlock is doing the range check internally
                        builder.Append(new string(buffer, 0, result));
                    }

                    return builder.ToString();
                }
            }
        }
    }
}
