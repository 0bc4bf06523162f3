using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// An instruction parameter of a tracer (its constant or its expectation).
    /// </summary>
    internal interface ITracerParameter : IInstructionParameter
    {
    }
}
