/*
 * Builds a root failsafe code element; IBrivobexCodeElementFactory.CreateStatementTreeBuilder
 * returns instances.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface ICodeElementTreeBuilder
    {
        IFailsafeCodeElement CreateRootElement();
    }
}
