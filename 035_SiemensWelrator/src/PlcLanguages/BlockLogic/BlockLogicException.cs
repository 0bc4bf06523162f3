using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// An error of the block logic (compilers, parsers, online blocks ...): an internal state the
    /// code cannot go on from, told by its message.
    /// </summary>
    [Serializable]
    public class BlockLogicException : Exception
    {
        public BlockLogicException()
        {
        }

        public BlockLogicException(string message) : base(message)
        {
        }

        public BlockLogicException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected BlockLogicException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
