using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Thrown when a structure path carries dereference information for an ident type that allows no dereferencing.
    /// </summary>
    [Serializable]
    public class DereferenceNotSupportedException : NotSupportedException
    {
        public DereferenceNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
