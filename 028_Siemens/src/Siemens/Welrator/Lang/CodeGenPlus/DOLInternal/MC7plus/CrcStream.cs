using System.IO;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// A write-only stream that passes what is written to it on and keeps its CRC-32.
    /// </summary>
    public abstract class CrcStream : Stream
    {
        public abstract uint Crc { get; }

        /// <summary>
        /// The CRC of what has been written so far, as the recode support reads it.
        /// </summary>
        public uint GetCurrentCrc()
        {
            return Crc;
        }
    }
}
