/*
 * Declares a builder that takes pushed operands and text fragments and whose Compile call returns
 * an ICompiledMacro.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface IMacroCompiler
    {
        void PushOperand(string operand);

        void PushTextFragement(string fragment);

        ICompiledMacro Compile();
    }
}
