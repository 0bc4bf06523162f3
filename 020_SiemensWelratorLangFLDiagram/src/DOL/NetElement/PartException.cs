using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// Thrown when a part of an FBD/LAD network can't be handled (e.g. a box the language conversion
    /// doesn't support).
    /// </summary>
    [Serializable]
    internal class PartException : Exception
    {
        public PartException()
        {
        }

        public PartException(string message)
            : base(message)
        {
        }

        public PartException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PartException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
