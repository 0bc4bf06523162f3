/*
 * Adds Itest information for one macro instruction into a string builder supplied by the caller.
 */
using System.Text;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    internal interface ITestCodeMachine
    {
        void AddItestMacroInformation(StringBuilder stringBuilder,IMacroInstruction macro);
    }
}
