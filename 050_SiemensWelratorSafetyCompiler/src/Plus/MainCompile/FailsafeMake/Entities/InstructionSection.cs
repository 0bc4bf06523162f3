/*
 * Represents a section node whose instruction type and identity come from a TreeSectionDefinition.
 * It inherits child list handling from InstructionCollectionBase and sends visitors to their
 * section overload. Its debugger display adds the section type and name to the base text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  [DebuggerDisplay("{DebugString(),nq}")]
  internal class InstructionSection : InstructionCollectionBase, IInstructionSection, IInstruction, IInstructionComposite, IInstructionVisit, IInstructionCollection, IEnumerable<IInstruction>, IEnumerable
  {
    public InstructionSection( IInstructionCollection parent, TreeSectionDefinition treeSectionDefinition )
   : base(parent, treeSectionDefinition.InstructionType)
    {
      this.TreeSectionDefinition = treeSectionDefinition;
    }

    public override TResult Visit<TIn, TResult>( IInstructionVisitor<TIn, TResult> visitor, TIn data )
    {
      if (visitor == null)
        throw new ArgumentNullException(nameof (visitor));
      // The cast picks the visitor's IInstructionSection overload of Accept rather than a more
      // general one.
      return visitor.Accept(data, (IInstructionSection) this);
    }

    public TreeSectionDefinition TreeSectionDefinition { get; }

    protected override string DebugString()
    {
      StringBuilder result = new StringBuilder(base.DebugString());
      // The null-conditional access keeps the debug text usable when the definition is null,
      // printing empty values instead of throwing.
      result.Append(string.Format(" SectionType={0}", (object) this.TreeSectionDefinition?.SectionType));
      result.Append(" SectionName=" + this.TreeSectionDefinition?.Name);
      return result.ToString();
    }
  }
}
