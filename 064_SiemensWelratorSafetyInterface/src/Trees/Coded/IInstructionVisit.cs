/*
 * Lets a visitor process a node with input supplied by the caller and return a typed result.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionVisit
    {
        TResult Visit<TIn, TResult>(IInstructionVisitor<TIn, TResult> visitor, TIn data);
    }
}
