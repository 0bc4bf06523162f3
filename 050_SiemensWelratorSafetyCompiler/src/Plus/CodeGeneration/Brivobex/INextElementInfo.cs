/*
 * Base for fragment, operand and statement infos; Accept dispatches to a visitor.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface INextElementInfo
    {
        int Position { get; }
        int Length { get; }
        bool IsValid { get; }

        T Accept<T>(INextElementInfoVisitor<T> visitor);
    }
}
