/*
 * Abstract base for instruction tree nodes. It holds the parent collection, the instruction type,
 * a list of child instructions and a basic block that can be set only once. Walking up through
 * Parent finds the enclosing instruction block, whose coded tree every node below it shares.
 * Derived classes supply the visitor dispatch and extend the debug text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [DebuggerDisplay("{DebugString(),nq}")]
    internal abstract class InstructionBase : IInstruction, IInstructionComposite, IInstructionEdit
    {
        protected readonly IList<IInstruction> m_Instructions;

        private IBasicBlockBase m_BasicBlock;

        public abstract TResult Visit<TIn, TResult>(IInstructionVisitor<TIn, TResult> visitor, TIn data);

        protected InstructionBase(IInstructionCollection parent, InstructionType instructionType)
        {
            Parent = parent;
            Type = instructionType;
            m_Instructions = new List<IInstruction>();
        }

        public virtual IEnumerable<IInstruction> Instructions
        {
            get
            {
                return m_Instructions;
            }
        }

        public virtual IInstructionBlock ParentInstructionBlock
        {
            get
            {
                IInstruction instruction = Parent as IInstruction;
                // Climbs parents until the first IInstructionBlock; yields null when a parent is
                // not an IInstruction or the chain ends.
                while (instruction != null && !(instruction is IInstructionBlock))
                {
                    instruction = instruction.Parent as IInstruction;
                }

                return instruction as IInstructionBlock;
            }
        }

        public IInstructionCollection Parent
        {
            get; set;
        }

        public InstructionType Type
        {
            get; set;
        }

        public ICodedTree CodedTree
        {
            get
            {
                // With no enclosing block, ParentInstructionBlock is null and this access throws.
                return ParentInstructionBlock.CodedTree;
            }
        }

        public T GetBasicBlock<T>() where T : class, IBasicBlockBase
        {
            // Returns null if nothing was set yet; a stored block of another type makes the cast
            // throw.
            return (T)m_BasicBlock;
        }

        public void SetBasicBlock<T>(T basicBlock) where T : class, IBasicBlockBase
        {
            // Re-setting the same instance is allowed, but any other value, including null, throws
            // once a block is stored.
            if (m_BasicBlock != null && m_BasicBlock != basicBlock)
                throw new InvalidOperationException("Once set basic blocks should not be changed.");
            m_BasicBlock = basicBlock;
        }

        protected virtual string DebugString()
        {
            string typeName = GetType().GetCompactName();
            return $"{typeName} Type={Type}";
        }
    }
}
