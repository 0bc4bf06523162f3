/*
 * Reports code generation failures. Both constructors are protected, so only derived types can
 * raise it; the second constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    [Serializable]
    internal class CodeGenerationException : Siemens.Welrator.Safety.Interface.FailsafeException
    {
        protected CodeGenerationException(string message) : base(message)
        {
        }

        protected CodeGenerationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
