/*
 * A node of a coded instruction tree, linked to its parent collection, its enclosing instruction
 * block and its coded tree, and able to hold a basic block fetched by type.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstruction : IInstructionComposite, IInstructionVisit
    {
        IInstructionBlock ParentInstructionBlock { get; }
        IInstructionCollection Parent { get; }
        InstructionType Type { get; }
        ICodedTree CodedTree { get; }

        T GetBasicBlock<T>() where T : class, IBasicBlockBase;
        void SetBasicBlock<T>(T basicBlock) where T : class, IBasicBlockBase;
    }
}
