/*
 * Extends a macro instruction with tracer check data: the correction and outgoing B-signature
 * parameters, a jump direction, a label and a list of linked tracer checks. Construction runs in a
 * fixed order. The base constructor builds the parameter collections first. The supplied signature
 * map is then initialised with those parameters and the gate type. Finally Correction and
 * Outcoming are resolved from the interface tracer B-signatures by temp index. BSignatureParameter
 * forwards to the map, so it throws for gate types without a tracer B-signature. LinkedTargets
 * only grows, through AddLinkedTarget.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  [DebuggerDisplay("{DebugString(),nq}")]
  internal class TracerCheckMacroInstruction : MacroInstruction, ITracerCheckMacroInstruction, IMacroInstruction, IInstruction, IInstructionComposite, IInstructionVisit
  {
    private readonly ITracerCalculationBSignatureMap m_TracerCalculationBSignatureMap;
    private readonly List<ITracerCheckMacroInstruction> m_LinkedTargets;

    public TracerCheckMacroInstruction(
      IInstructionCollection parent,
      IFCompilerIntrinsicInstruction codeBlock,
      GateType gateType,
      InstructionType instructionType,
      IEnumerable<IInstructionParameter> parameters,
      FGateType additionalGateType,
      ITracerCalculationBSignatureMap tracerCalculationBSignatureMap )
   : base(parent, codeBlock, gateType, instructionType, parameters, additionalGateType)
    {
      this.m_TracerCalculationBSignatureMap = tracerCalculationBSignatureMap ?? throw new ArgumentNullException(nameof (tracerCalculationBSignatureMap));
      // This call can only run after the base constructor has set AllParameters and GateType. From
      // then on, the map's parameter stays fixed for this instruction.
      this.m_TracerCalculationBSignatureMap.Init(this.AllParameters, this.GateType);
      this.m_LinkedTargets = new List<ITracerCheckMacroInstruction>();
      // Resolve reads AdditionalGateType as it was passed in. Changing it later through the setter
      // does not resolve Correction and Outcoming again.
      this.Resolve();
    }

    private void Resolve()
    {
      // ToList materialises the filtered signatures once, so the Single calls below do not filter
      // AllParameters again.
      IEnumerable<IBSignatureParameter> list = this.AllParameters.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.InterfaceTracer).ToList<IBSignatureParameter>();
      // An FCondition has only an outgoing signature, at temp index 2, and its Correction stays
      // null. Every other type takes Correction from index 2 and Outcoming from index 3. Single
      // throws if an index is missing or appears twice.
      if (this.AdditionalGateType == FGateType.FCondition)
      {
        this.Outcoming = list.Single<IBSignatureParameter>((Func<IBSignatureParameter, bool>) (t => t.TempIndex == 2));
      }
      else
      {
        this.Correction = list.Single<IBSignatureParameter>((Func<IBSignatureParameter, bool>) (t => t.TempIndex == 2));
        this.Outcoming = list.Single<IBSignatureParameter>((Func<IBSignatureParameter, bool>) (t => t.TempIndex == 3));
      }
    }

    public IBSignatureParameter Correction { get; private set; }

    public IBSignatureParameter Outcoming { get; private set; }

    /// <summary>
    /// The constructor does not set this, so it holds the enum's default value until something
    /// assigns it.
    /// </summary>
    public JumpLabelDirection Direction { get; set; }

    public IBSignatureParameter BSignatureParameter => this.m_TracerCalculationBSignatureMap.BSignatureParameter;

    public IEnumerable<ITracerCheckMacroInstruction> LinkedTargets
    {
      get => (IEnumerable<ITracerCheckMacroInstruction>) this.m_LinkedTargets;
    }

    public void AddLinkedTarget(ITracerCheckMacroInstruction tracerCheckMacroInstruction)
    {
      if (tracerCheckMacroInstruction == null)
        throw new ArgumentNullException(nameof (tracerCheckMacroInstruction));
      this.m_LinkedTargets.Add(tracerCheckMacroInstruction);
    }

    public ILabelValue LabelValue
    {
      get
      {
        // This expects exactly one Label interface parameter whose value is an ILabelValue. Single
        // throws on zero or several matches, and the cast throws for any other value type.
        return (ILabelValue) this.InterfaceParameters.Single<IInterfaceParameter>(InterfaceParameterDefinitions.Label).Value;
      }
    }

    protected override string DebugString()
    {
      StringBuilder result = new StringBuilder(base.DebugString());
      // Adds Direction to the base debug text, which already contains the macro name and both gate
      // types.
      result.Append(string.Format(" GateType={0}", (object) this.GateType));
      result.Append(string.Format(" Direction={0}", (object) this.Direction));
      return result.ToString();
    }
  }
}
