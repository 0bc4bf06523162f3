/*
 * Keeps an ordered list of child instructions for composite instruction nodes and lets callers
 * add, insert, remove, clear and enumerate them. Every member works directly on the inherited
 * m_Instructions list, so enumeration order is the order built up by Add and Insert calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal abstract class InstructionCollectionBase : InstructionBase, IInstructionCollection, IEnumerable<IInstruction>, IEnumerable, IInstructionComposite
  {
    protected InstructionCollectionBase( IInstructionCollection parent, InstructionType instructionType )
   : base(parent, instructionType)
    {
    }

    public void Add(IInstruction instruction)
    {
      this.m_Instructions.Add(instruction);
    }

    public void Insert(int position, IInstruction instruction)
    {
      this.m_Instructions.Insert(position, instruction);
    }

    /// <summary>
    /// Inserts relative to an existing child. Before uses the found index and After uses the index
    /// plus one. For example, if search sits at index 2, Before inserts at 2 and After inserts at
    /// 3. If search is not a child, it throws and the list is left unchanged.
    /// </summary>
    public void Insert(InsertionPosition position, IInstruction search, IInstruction toInsert)
    {
      int index = this.m_Instructions.IndexOf(search);
      if (index == -1)
        throw new InvalidOperationException("Searched Instrucion not found.");
      if (position == InsertionPosition.After)
        ++index;
      this.m_Instructions.Insert(index, toInsert);
    }

    public void Remove(IInstruction instruction)
    {
      this.m_Instructions.Remove(instruction);
    }

    public void Clear()
    {
      this.m_Instructions.Clear();
    }

    public IEnumerator<IInstruction> GetEnumerator()
    {
      return this.m_Instructions.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return (IEnumerator) this.m_Instructions.GetEnumerator();
    }
  }
}
