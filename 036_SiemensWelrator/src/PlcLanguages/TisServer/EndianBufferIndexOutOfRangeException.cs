using System;

namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// Raised when a value is read from or written to an endian buffer outside its bounds.
    /// </summary>
    [Serializable]
    public class EndianBufferIndexOutOfRangeException : Exception
    {
        public EndianBufferIndexOutOfRangeException()
        {
        }

        public EndianBufferIndexOutOfRangeException(string message)
            : base(message)
        {
        }

        public EndianBufferIndexOutOfRangeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
