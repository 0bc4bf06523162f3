/*
 * Exception raised for element-tree scan failures; both constructors pass their arguments straight
 * to CodeGenerationException.
 */
using System;
using System.Runtime.Serialization;

using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    [Serializable]
    internal class ElementTreeBuilderScanException : CodeGenerationException
    {
        public ElementTreeBuilderScanException(string message) :
            base(message)
        {
        }

        /// <summary>
        /// Serialization constructor that pairs with [Serializable] to rebuild the exception from
        /// serialized data.
        /// </summary>
        protected ElementTreeBuilderScanException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
