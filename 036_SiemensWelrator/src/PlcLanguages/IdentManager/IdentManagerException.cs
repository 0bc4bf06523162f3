using System;

namespace Siemens.Welrator.PlcLanguages.IdentManager
{
    /// <summary>
    /// Raised as a ident manager exception of the PLC languages (named by ClientContextHandling, IdentDictionaryFacadeException, IdentManagerContextInternal).
    /// </summary>
    [Serializable]
    public class IdentManagerException : Exception
    {
        public IdentManagerException()
        {
        }

        public IdentManagerException(string message) : base(message)
        {
        }

        public IdentManagerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
