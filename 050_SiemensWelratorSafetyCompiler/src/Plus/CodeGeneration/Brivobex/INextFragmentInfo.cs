/*
 * A next-element info that carries a plain text fragment.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface INextFragmentInfo : INextElementInfo
    {
        string Fragment { get; }
    }
}
