/*
 * Models a leaf instruction that stands for a compiler intrinsic macro and carries its gate type,
 * an additional gate type and its parameters. The constructor rejects a null macro or parameter
 * list. It copies the parameters into one collection and derives a second collection that holds
 * only the interface parameters, so both views are fixed once construction ends. Visitors are sent
 * to their macro overload, and the debug text adds the macro name and both gate types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  [DebuggerDisplay("{DebugString(),nq}")]
  internal class MacroInstruction : InstructionBase, IMacroInstruction, IInstruction, IInstructionComposite, IInstructionVisit
  {
    public MacroInstruction(
      IInstructionCollection parent,
      IFCompilerIntrinsicInstruction macro,
      GateType gateType,
      InstructionType instructionType,
      IEnumerable<IInstructionParameter> parameters,
      FGateType additionalGateType )
   : base(parent, instructionType)
    {
      this.GateType = gateType;
      this.Macro = macro ?? throw new ArgumentNullException(nameof (macro));
      // AllParameters is built first because InterfaceParameters on the next line is filtered from
      // it. The filtered view keeps the original order and holds only elements that implement
      // IInterfaceParameter.
      this.AllParameters = (IInstructionParameterCollection<IInstructionParameter>) new Siemens.Welrator.Safety.Interface.InstructionParameterCollection<IInstructionParameter>(parameters ?? throw new ArgumentNullException(nameof (parameters)));
      this.InterfaceParameters = (IInstructionParameterCollection<IInterfaceParameter>) new Siemens.Welrator.Safety.Interface.InstructionParameterCollection<IInterfaceParameter>(this.AllParameters.OfType<IInterfaceParameter>());
      this.AdditionalGateType = additionalGateType;
    }

    public override IEnumerable<IInstruction> Instructions
    {
      // A macro has no child instructions, so this always yields an empty sequence.
      get => Enumerable.Empty<IInstruction>();
    }

    public GateType GateType { get; }

    /// <summary>
    /// Unlike GateType this can be reassigned after construction. Anything derived from it during
    /// construction keeps the constructor value.
    /// </summary>
    public FGateType AdditionalGateType { get; set; }

    public override TResult Visit<TIn, TResult>( IInstructionVisitor<TIn, TResult> visitor, TIn data )
    {
      if (visitor == null)
        throw new ArgumentNullException(nameof (visitor));
      return visitor.Accept(data, (IMacroInstruction) this);
    }

    public IInstructionParameterCollection<IInstructionParameter> AllParameters { get; }

    public IInstructionParameterCollection<IInterfaceParameter> InterfaceParameters { get; }

    public IFCompilerIntrinsicInstruction Macro { get; }

    protected override string DebugString()
    {
      StringBuilder result = new StringBuilder(base.DebugString());
      result.Append(" Macro=" + this.Macro?.Name);
      result.Append(string.Format(" GateType={0}", (object) this.GateType));
      result.Append(string.Format(" FGateType={0}", (object) this.AdditionalGateType));
      return result.ToString();
    }
  }
}
