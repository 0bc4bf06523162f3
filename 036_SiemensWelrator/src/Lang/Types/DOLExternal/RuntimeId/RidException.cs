using System;

namespace Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId
{
    /// <summary>
    /// Raised when a runtime id (RID) can't be read or built, e.g. from a text that is no RID.
    /// </summary>
    [Serializable]
    public class RidException : Exception
    {
        public RidException()
        {
        }

        public RidException(string message)
            : base(message)
        {
        }

        public RidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
