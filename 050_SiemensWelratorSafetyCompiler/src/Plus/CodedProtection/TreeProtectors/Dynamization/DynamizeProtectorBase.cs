using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Traverse;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization
{
  /// <summary>
  /// Protector for dynamization.
  /// </summary>
  internal abstract class DynamizeProtectorBase : IDynamizeProtector
  {
    protected IProtectionInstructionFactory InstructionFactory { get; }
    protected ISupplementCachingFailsafeObjectFactory FailsafeObjectFactory { get; }
    protected IValueCreatorFactory ValueCreatorFactory { get; }
    private readonly ICodedTreeFactory m_CodedTreeFactory;
    protected readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

    /// <summary> Initializes a new instance of the <see cref="DynamizeProtectorBase"/> class. </summary>
    /// <exception cref="ArgumentNullException"> 
    /// An argument is <c>null</c>.</exception>
    protected DynamizeProtectorBase(
      ISupplementCachingFailsafeObjectFactory failsafeObjectFactory,
      IProtectionInstructionFactory instructionFactory,
      IValueCreatorFactory valueCreatorFactory,
      ICodedTreeFactory codedTreeFactory,
      IIdentifierMappingFactory identifierMappingFactory)
    {
      // Every dependency is checked up front, so derived protectors can use them without null
      // checks.
      if (failsafeObjectFactory == null)
        throw new ArgumentNullException(nameof(failsafeObjectFactory));
      if (instructionFactory == null)
        throw new ArgumentNullException(nameof(instructionFactory));
      if (valueCreatorFactory == null)
        throw new ArgumentNullException(nameof(valueCreatorFactory));
      if (codedTreeFactory == null)
        throw new ArgumentNullException(nameof(codedTreeFactory));
        if (identifierMappingFactory == null)
            throw new ArgumentNullException(nameof(identifierMappingFactory));

        // Fields are assigned only after all checks pass, so a failed check leaves no half-set
        // state.
        FailsafeObjectFactory = failsafeObjectFactory;
      InstructionFactory = instructionFactory;
      ValueCreatorFactory = valueCreatorFactory;
      m_CodedTreeFactory = codedTreeFactory;
        m_IdentifierMappingFactory = identifierMappingFactory;
    }

    /// <summary>
    /// Create a new block instruction.
    /// </summary>
    /// <param name="member">The member value.</param>
    /// <param name="parent">The parent.</param>
    /// <returns>
    /// The created instruction.
    /// </returns>
    protected IMacroInstruction CreateMacroInstruction(IInterfaceMember member, IInstructionSection parent)
    {
      // The operand type is passed as both macro type arguments, so the macro is chosen for that
      // one type.
      var type = member.TypeData.OperandType;
      var macroBlock = InstructionFactory.GetMacroById(parent.CodedTree.MacroTargetInformation,
        MacroLookupIds.FModNewBlock, type, type);
      // The instruction takes the basic block of the section it is added to, keeping start and end
      // instructions in their own blocks.
      return InsertMacroInstruction(macroBlock, parent, parent.GetBasicBlock<IBasicBlock>());
    }

    /// <summary>
    /// Adds a macro instruction.
    /// </summary>
    /// <param name="macroBlock"> The macro block reference. </param>
    /// <param name="parent"> The parent. </param>
    /// <param name="basicBlock"> The basic block to set. </param>
    /// <returns>
    /// The created instruction.
    /// </returns>
    protected IMacroInstruction InsertMacroInstruction(IFCompilerIntrinsicInstruction macroBlock, IInstructionCollection parent, IBasicBlock basicBlock)
    {
      var instruction = InstructionFactory.CreateMacroInstruction(parent, macroBlock, basicBlock, FGateType.None);
      // Appends to parent, so instructions keep the order in which derived protectors create them.
      parent.Add(instruction);
      return instruction;
    }

    protected void SelectTargetSignature(IBSignature signatureBase, IInterfaceValue memberValue, IVariableToBSignatureAssignerDescriptionMap variableToBSignatureAssignerDescriptionMap)
    {
      // Registers a temporary target signature description for memberValue in the supplied map;
      // this method only adds the entry.
      variableToBSignatureAssignerDescriptionMap.AddDescription(memberValue, m_CodedTreeFactory.CreateTargetTempBSignatureAssignerDescription(memberValue, signatureBase));
    }

    /// <summary>
    /// Protects the instruction block using the section for initial and final protection.
    /// </summary>
    /// <param name="instructionBlock">The instruction block.</param>
    /// <param name="startSection">The initial protection parent.</param>
    /// <param name="endSection">The final protection parent.</param>
    /// <param name="dynamizeBlockDetectorData"><see cref="IDynamizeBlockDetectorData"/></param>
    public abstract void Protect(IInstructionBlock instructionBlock, IInstructionSection startSection, IInstructionSection endSection, IDynamizeBlockDetectorData dynamizeBlockDetectorData);
  }
}
