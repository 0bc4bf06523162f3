using System;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Thrown by the MC7plus code generator, e.g. for an enum value it does not handle.
    /// </summary>
    [Serializable]
    public class MC7plusException : Exception
    {
        public MC7plusException(string message) : base(message)
        {
        }
    }
}
