using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Represents a tracer expectation parameter.
    /// </summary>
    internal interface ITracerExpectationParameter : ITracerParameter
    {
        /// <summary>
        /// The type of tracer expectation of this parameter.
        /// </summary>
        TracerExpectationType TracerExpectationType { get; }
    }
}
