/*
 * Declares boolean flags that classify a code element's kind; nothing in the contract makes them
 * mutually exclusive.
 */
namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface ICodeElementType
    {
        bool IsAssignment { get; }

        bool IsBranch { get; }

        bool IsBranchElement { get; }

        bool IsLoop { get; }

        bool IsComment { get; }

        bool IsRoot { get; }

        bool IsCall { get; }
    }
}
