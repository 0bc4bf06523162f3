/*
 * Inserts dynamization start and end sections into an instruction block and then appends optional
 * finalization macros. Protect runs three steps in a fixed order. First it creates the two
 * sections and lets every registered dynamize protector fill them. Then it places the sections in
 * the block, at positions that depend on whether the block IsFob. Last, it appends a DCorr
 * finalization macro when the block extension reports a DCorr signature, and a block-end macro for
 * blocks that are neither Fob nor Cover.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.BlockSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization
{
  /// <summary> Creator for variable dynamization. </summary>
  [UsedImplicitly]
  internal class DynamizeCreator : TreeProtectorBase
  {
    private readonly IInterfaceValueFactory m_InterfaceValueFactory;
    private readonly IBasicBlockAdministration m_BasicBlockAdministration;
    private readonly IEnumerable<IDynamizeProtector> m_DynamizationProtectors;
    private readonly ISupplementCachingFailsafeObjectFactory m_Fom;
    /// <summary>
    /// Passed unchanged to every dynamize protector in InsertDynamizeInstructions.
    /// </summary>
    private readonly IDynamizeBlockDetectorData m_DynamizeBlockDetectorData;

    /// <summary> Initializes a new instance of the <see cref="DynamizeCreator"/> class. </summary>
    /// <exception cref="ArgumentNullException"> 
    /// interfaceValueFactory, basicBlockAdministration or dynamizationProtectors is <c>null</c>.</exception>
    public DynamizeCreator(IProtectionInstructionFactory instructionFactory, IFailsafeLibraryService libraryService, IInterfaceValueFactory interfaceValueFactory, IBasicBlockAdministration basicBlockAdministration, IEnumerable<IDynamizeProtector> dynamizationProtectors, ISupplementCachingFailsafeObjectFactory fom, IDynamizeBlockDetectorData dynamizeBlockDetectorData)
      : base(instructionFactory, libraryService)
    {
      m_InterfaceValueFactory = interfaceValueFactory ?? throw new ArgumentNullException(nameof(interfaceValueFactory));
      m_BasicBlockAdministration = basicBlockAdministration ?? throw new ArgumentNullException(nameof(basicBlockAdministration));
      m_DynamizationProtectors = dynamizationProtectors ?? throw new ArgumentNullException(nameof(dynamizationProtectors));
      m_Fom = fom;
      m_DynamizeBlockDetectorData = dynamizeBlockDetectorData;
    }


    /// <summary>
    /// Protect operands of actions in <paramref name="instructionBlock"/>.
    /// </summary>
    /// <param name="instructionBlock">The instruction block.</param>
    public override void Protect(IInstructionBlock instructionBlock)
    {
      // Must run before the finalization macros, because those are appended with Add and so must
      // come after an end section placed at the end of the block.
      DynamizeStartAndEnd(instructionBlock);

      // Dcorr particular.
      if (m_Fom.Create<ICodedProtectionBlockExtension>(instructionBlock.Block).HasDCorrSignature)
      {
          AddDCorrFinalization(instructionBlock);
      }

      AddPlainRelatedBlockEnd(instructionBlock);
    }

    /// <summary>
    /// Inserts the start and end section with variable dynamization
    /// </summary>
    /// <param name="instructionBlock"> The instruction block. </param>
    private void DynamizeStartAndEnd(IInstructionBlock instructionBlock)
    {
      // The start section is tied to the init basic block and the end section to the finish basic
      // block, so their contents execute in those blocks.
      var instructionStartParent = InstructionFactory.CreateInstructionSection(instructionBlock, TreeSectionNames.DynamizeStart, m_BasicBlockAdministration.GetInitBasicBlock(instructionBlock));
      var instructionEndParent = InstructionFactory.CreateInstructionSection(instructionBlock, TreeSectionNames.DynamizeEnd, m_BasicBlockAdministration.GetFinishBasicBlock(instructionBlock));
      // The sections are filled before they are inserted into the block, and the enumeration order
      // of the protectors decides the order of their instructions.
      InsertDynamizeInstructions(instructionBlock, instructionStartParent, instructionEndParent);

      // The start section is inserted first. GetInsertEndPosition is evaluated afterwards, so its
      // index already counts the start section.
      instructionBlock.Insert(GetInsertStartPosition(instructionBlock), instructionStartParent);
      instructionBlock.Insert(GetInsertEndPosition(instructionBlock), instructionEndParent);
    }

    private int GetInsertStartPosition(IInstructionBlock instructionBlock)
    {
      //FBs --> position before the first F_CTRL_D call
      if (instructionBlock.IsFob)
      {
        // Counts the instructions before the first F_CTRL_D call. For [a, b, F_CTRL_D, c] this
        // gives 2. Without such a call it equals the block count, placing the section at the end.
        return instructionBlock.TakeWhile(x => !IsCtrlCall(x, "F_CTRL_D")).Count();
      }
      return 0;
    }

    private int GetInsertEndPosition(IInstructionBlock instructionBlock)
    {
      if (instructionBlock.IsFob)
      {
        // Lets the first F_CTRL_RT call through and stops at the second one.
        var isFirst = true;
        return instructionBlock.TakeWhile(x =>
        {
          // Trace [a, RT, b, RT, c]: a passes; the first RT passes while isFirst is true and then
          // clears it; b passes; the second RT stops the scan. The count is 3, so the end section
          // goes just before the second F_CTRL_RT call, or at the end if there are fewer than two.
          var isRTCall = IsCtrlCall(x, "F_CTRL_RT");
          var returnValue = isFirst || !isRTCall;
          isFirst &= !isRTCall;
          return returnValue;
        }).Count();
      }
      // Non-Fob blocks get the end section appended after all existing instructions.
      return instructionBlock.Count();
    }

    private bool IsCtrlCall(IInstruction instruction, string blockName)
    {
      var callValue = instruction as IGenericInstruction;
      // Anything that is not a call with a callable parameter is never treated as a control call.
      if (callValue == null || !callValue.IsCall || !callValue.CallParameter.HasValue || !callValue.CallParameter.Value.HasCallable)
        return false;
      // FLibBlock can be null, which also yields false. Names are compared exactly and
      // case-sensitively.
      var block = callValue.CallParameter.Value.Callable.CodeBlock.FLibBlock;
      return block != null && block.LibraryPartDisplayName == blockName;
    }

    private void InsertDynamizeInstructions(IInstructionBlock instructionBlock, IInstructionSection startParent, IInstructionSection endParent)
    {
      // Every protector receives the same two sections, so their contributions accumulate in them.
      foreach (var dynamizeProtector in m_DynamizationProtectors)
      {
        dynamizeProtector.Protect(instructionBlock, startParent, endParent, m_DynamizeBlockDetectorData);
      }
    }


    private void AddDCorrFinalization(IInstructionBlock instructionBlock)
    {
      var dCorrFinalizationBlock =
        InstructionFactory.GetMacroById(instructionBlock.CodedTree.MacroTargetInformation,
          MacroLookupIds.FModGateDCorrBSignatureFinalization, TypeClass.Unknown, TypeClass.Unknown);
      // Appended at the current end of the block and assigned to the finish basic block.
      var dcorrInstruction = InsertMacroInstruction(dCorrFinalizationBlock, instructionBlock,
        m_BasicBlockAdministration.GetFinishBasicBlock(instructionBlock));
      var dcorrVariable = FailsafeDSignatureAccess.CreateDCorrVariable(instructionBlock.Block.Cpu);
      AssignDCorrFinalization(instructionBlock, dcorrInstruction, dcorrVariable);
    }

    private void AssignDCorrFinalization(IInstructionBlock instructionBlock, IMacroInstruction instruction, IVariableDefinition variableDefinition)
    {
      // Expects the macro to expose exactly one input and one output parameter.
      var inputParameter = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input);
      var outputParameter = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Output);
      // The output writes to the compile interface member whose name matches the DCorr variable
      // created for the block's CPU.
      outputParameter.Value = m_InterfaceValueFactory.CreateInterfaceValue(instructionBlock.CompileInterface.GetCompileInterfaceMember(variableDefinition.Name),
        instructionBlock.CodedTree, false);
      // Invariant culture keeps the constant text "0" independent of the current locale, and it is
      // typed as a Size constant.
      inputParameter.Value = m_InterfaceValueFactory.CreateInterfaceValueForConstant(0.ToString(System.Globalization.CultureInfo.InvariantCulture), TypeClass.Size);
    }

    private void AddPlainRelatedBlockEnd(IInstructionBlock instructionBlock)
    {
        var codedBlock = m_Fom.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);
        // Uses the block extension's IsFob and IsCover flags, not instructionBlock.IsFob. Only
        // blocks with both flags false get the block-end macro.
        if (!codedBlock.IsFob && !codedBlock.IsCover)
        {
          var macroBlock = InstructionFactory.GetMacroById(
            instructionBlock.CodedTree.MacroTargetInformation,
            MacroLookupIds.FModBlockEnd, TypeClass.Unknown, TypeClass.Unknown);
          InsertMacroInstruction(macroBlock, instructionBlock, m_BasicBlockAdministration.GetFinishBasicBlock(instructionBlock));
        }
      }

    /// <summary>
    /// Creates the macro with FGateType.None in the given basic block and appends it to the end of
    /// parent.
    /// </summary>
    private IMacroInstruction InsertMacroInstruction(IFCompilerIntrinsicInstruction macroBlock, IInstructionCollection parent, IBasicBlock basicBlock)
    {
      var instruction = InstructionFactory.CreateMacroInstruction(parent, macroBlock, basicBlock, FGateType.None);
      parent.Add(instruction);
      return instruction;
    }
  }
}
