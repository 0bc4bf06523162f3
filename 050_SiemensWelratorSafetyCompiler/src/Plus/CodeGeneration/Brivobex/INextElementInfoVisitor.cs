/*
 * Visitor over the three next-element info kinds, with each visit returning a result of type T.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface INextElementInfoVisitor<out T>
    {
        T Visit(INextFragmentInfo fragmentInfo);

        T Visit(INextOperandInfo operandInfo);

        T Visit(INextStatementInfo statementInfo);
    }
}
