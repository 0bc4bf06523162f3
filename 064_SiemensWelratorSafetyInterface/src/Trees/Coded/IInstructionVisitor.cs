/*
 * Visitor with one Accept overload per node kind (macro, generic instruction, block and section),
 * each taking the caller's data.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionVisitor<in TIn, out TResult>
    {
        TResult Accept(TIn data, IMacroInstruction macro);
        TResult Accept(TIn data, IGenericInstruction generic);
        TResult Accept(TIn data, IInstructionBlock block);
        TResult Accept(TIn data, IInstructionSection section);
    }
}
