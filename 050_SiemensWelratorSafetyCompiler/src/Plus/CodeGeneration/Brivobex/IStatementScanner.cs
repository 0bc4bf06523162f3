/*
 * Steps through statements via GotoNextStatement and exposes the one reached as CurrentStatement.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface IStatementScanner
    {
        INextStatementInfo CurrentStatement { get; }
        void GotoNextStatement();
    }
}
