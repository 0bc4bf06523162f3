using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// The B-signature correction parameter of an instruction that is matched by its D-signature kind.
    /// </summary>
    internal interface IDSignatureBSignatureCorrectionParameter : IBSignatureCorrectionParameter, IInstructionParameter
    {
    }
}
