/*
 * A converter that reports through IsResponsibleFor whether it handles a given next-element info.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface ISpecializedNextElementToCodeElement : INextElementToCodeElement
    {
        bool IsResponsibleFor(INextElementInfo elementToTakeResponsibilityFor);
    }
}
