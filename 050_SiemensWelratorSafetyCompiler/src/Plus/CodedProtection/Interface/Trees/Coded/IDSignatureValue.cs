using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    // An operand value that is a D-signature: its callers use it as an IValue (DSignatureValue has its members).
    internal interface IDSignatureValue : IValue
    {
    }
}
