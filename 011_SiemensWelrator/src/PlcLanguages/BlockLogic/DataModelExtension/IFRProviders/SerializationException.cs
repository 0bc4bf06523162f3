/*
 * Exception that carries only a message, is marked serializable and can be created only inside its
 * assembly.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    [Serializable]
    internal class SerializationException : Exception
    {
        internal SerializationException(String message) : base(message)
        {
        }
    }
}
