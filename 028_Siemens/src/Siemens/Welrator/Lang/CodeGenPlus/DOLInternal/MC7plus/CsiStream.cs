using System.IO;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// A write-only stream that encodes what is written to it and gives the MAC of the encoding.
    /// </summary>
    public abstract class CsiStream : Stream
    {
        public abstract byte[] GetMac();
    }
}
