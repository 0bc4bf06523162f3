/*
 * Exception for ident dictionary facade failures; it derives from the ident manager exception, so
 * handlers catching that base type also catch it.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    using System;

    [Serializable]
    internal sealed class IdentDictionaryFacadeException : Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException
    {
        public IdentDictionaryFacadeException(string message) : base(message)
        {
        }

        public IdentDictionaryFacadeException()
        {
        }

        public IdentDictionaryFacadeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor used by the runtime formatter; it is private because the
        /// class is sealed, and it pairs with the Serializable attribute.
        /// </summary>
        private IdentDictionaryFacadeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
