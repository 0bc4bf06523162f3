using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Represents a tracer constant parameter.
    /// </summary>
    internal interface ITracerConstantParameter : ITracerParameter
    {
        /// <summary>
        /// The type of constant the parameter retrieves its value from.
        /// </summary>
        ConstantType ConstantType { get; }
    }
}
