using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Thrown when a structure path carries dereference information that does not fit it (array dereferencing
    /// without array indices).
    /// </summary>
    [Serializable]
    public class InvalidDerefInformationException : ArgumentException
    {
        public InvalidDerefInformationException(string message)
            : base(message)
        {
        }
    }
}
