/*
 * Compile result that extends IStep7CompileResult with a validity flag and an overall compile
 * return value.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.Datas
{
    internal interface IFCompileResult : IStep7CompileResult
    {
        bool IsValid { get; }

        CompileReturnValue OverallCompileResult { get; }
    }
}
