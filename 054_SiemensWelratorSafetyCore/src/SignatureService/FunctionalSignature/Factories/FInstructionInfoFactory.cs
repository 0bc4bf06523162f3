/*
 * Builds the functional signature's instruction info objects from coded instructions by passing
 * them through a rule table built once in the constructor. Each rule pairs a predicate with a
 * creator. The rules are registered in this order: calls, labels, three kinds of masked gate,
 * other macro instructions, and finally any non-null instruction, with the later predicates being
 * broader. Every creator asks the ident data access builder for the matching ident and passes the
 * shared data type mapper along. If no rule yields a target, CreateFInstructionInfo throws
 * FunctionalSignatureException; labels given only by name and single parameters have their own
 * direct entry points.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IDataTypeMapper = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IDataTypeMapper;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
  /// <summary>
  ///   Factory for the creation of <see cref="IInstructionInfo" />s.
  /// </summary>
  internal class FInstructionInfoFactory : IFInstructionInfoFactory
  {
    #region Member variables
    private readonly IDataTypeMapper m_DataTypeMapper;
    private CreationHandler<IInstruction, IFInstructionInfo> m_CreationHandler;
    #endregion

    #region Construction
    /// <summary>
    ///   Initializes a new instance of the <see cref="FInstructionInfoFactory" /> class.
    /// </summary>
    /// <param name="identDataAccessBuilder">
    ///   <see cref="ICodedIdentDataAccessBuilder" /> that provides instances of
    ///   <see cref="IIdentDataAccess" />s.
    /// </param>
    /// <param name="dataTypeMapper">An <see cref="IDataTypeMapper" /> to map the common data type of ident data access.</param>
    public FInstructionInfoFactory(ICodedIdentDataAccessBuilder identDataAccessBuilder, IDataTypeMapper dataTypeMapper)
    {
      if (dataTypeMapper == null)
        throw new ArgumentNullException(nameof(dataTypeMapper));

      if (identDataAccessBuilder == null)
        throw new ArgumentNullException(nameof(identDataAccessBuilder));

      m_DataTypeMapper = dataTypeMapper;
      // The rule table is built last. Its creators read IdentDataAccessBuilder and
      // m_DataTypeMapper each time they run.
      IdentDataAccessBuilder = identDataAccessBuilder;
      InitDecisionLogic();
    }

    private ICodedIdentDataAccessBuilder IdentDataAccessBuilder { get; }
    #endregion

    #region IFInstructionInfoFactory Members
    /// <inheritdoc />
    public IFInstructionInfo CreateLabelInstructionInfo(string labelName)
    {
      // Builds a LabelFInstructionInfo from a name alone. A label instruction found in the code
      // instead matches the IsLabel rule and becomes a plain FInstructionInfo that carries the
      // same kind of label ident.
      return new LabelFInstructionInfo(IdentDataAccessBuilder.GetIdentDataAccessForLabel(labelName), m_DataTypeMapper);
    }

    /// <inheritdoc />
    public IFInstructionInfo CreateFInstructionInfo(IInstruction instruction)
    {
      IFInstructionInfo fInstructionInfo;
      // create the appropriate InstructionInfo for the instruction
      if (m_CreationHandler.TryCreateTarget(instruction, out fInstructionInfo))
        return fInstructionInfo;
      // The message reports the gate type of the instruction, read after casting it to
      // IMacroInstruction.
      throw new FunctionalSignatureException(
        $"Could not create appropriate InstructionInfo for FInstruction {((IMacroInstruction)instruction).GateType}");
    }

    /// <inheritdoc />
    public IFParameterInfo CreateFParameterInfo(IInterfaceParameter parameter, bool asInput)
    {
      // asInput is passed through unchanged. The ident is null when the parameter has neither a
      // plain user pin nor a constant with extended storage.
      return new FParameterInfo(parameter, IdentDataAccessBuilder.GetIdentDataAccessForParameter(parameter), m_DataTypeMapper, asInput);
    }
    #endregion

    #region Factory-methods
    private void InitDecisionLogic()
    {
      m_CreationHandler = new CreationHandler<IInstruction, IFInstructionInfo>(6);
      // The call rule is registered first. A generic instruction flagged IsCall goes to
      // CreateCallInstructionInfo.
      m_CreationHandler.AddDecisionRule(
        instruction => (instruction is IGenericInstruction && ((IGenericInstruction)instruction).IsCall),
        CreateCallInstructionInfo);
      m_CreationHandler.AddDecisionRule(IsLabel, CreateLabelInstructionInfo);
      // A masked gate keeps its real gate type as UnderlyingGateType while reporting the masked
      // type. CommentInputMasked reports Comment, and BinaryInputMasked reports And.
      m_CreationHandler.AddDecisionRule(
        instruction => (instruction is IMacroInstruction && ((IMacroInstruction)instruction).GateType == GateType.CommentInputMasked), // Masked Comparing FBD block - For example, DLE
        instruction =>
          new MaskedFInstructionInfo((IMacroInstruction)instruction, IdentDataAccessBuilder.GetIdentDataAccessForInstruction((IMacroInstruction)instruction), m_DataTypeMapper, GateType.Comment));
      m_CreationHandler.AddDecisionRule(
        instruction => (instruction is IMacroInstruction && ((IMacroInstruction)instruction).GateType == GateType.BinaryInputMasked), // Masked logical FBD block that binary output. For example, ANDN.
        instruction =>
          new MaskedFInstructionInfo((IMacroInstruction)instruction, IdentDataAccessBuilder.GetIdentDataAccessForInstruction((IMacroInstruction)instruction), m_DataTypeMapper,
            GateType.And));
      // A CommentOr gate with exactly one Input also reports And. With two or more inputs it fails
      // this predicate, and the general macro rule matches it instead.
      m_CreationHandler.AddDecisionRule(
        instruction => (instruction is IMacroInstruction && IsLogicalOperationWithOneInput((IMacroInstruction)instruction)), // Masked
        instruction =>
          new MaskedFInstructionInfo((IMacroInstruction)instruction, IdentDataAccessBuilder.GetIdentDataAccessForInstruction((IMacroInstruction)instruction), m_DataTypeMapper,
            GateType.And));
      // This predicate also matches every instruction of the label rule and the three masked rules
      // above, so it is registered after them.
      m_CreationHandler.AddDecisionRule(
        instruction => (instruction is IMacroInstruction),
        CreateMacroInstructionInfo);
      // Catch-all for any non-null instruction. Like the previous rule, it casts the instruction
      // to IMacroInstruction.
      m_CreationHandler.AddDecisionRule(instruction => (instruction != null),
        instruction => new FInstructionInfo((IMacroInstruction)instruction, IdentDataAccessBuilder.GetIdentDataAccessForInstruction((IMacroInstruction)instruction), m_DataTypeMapper));
    }

    private IFInstructionInfo CreateCallInstructionInfo(IInstruction instruction)
    {
      IGenericInstruction fInstruction = (IGenericInstruction)instruction;
      // The called block's ident is fetched first, because its IsPlainFBCall flag decides whether
      // an instance data block ident is also needed.
      var callIdentDataAccess = IdentDataAccessBuilder.GetIdentDataAccessForCalledBlock(fInstruction);
      // Because of the &&, the cast to ICallIdentDataAccess runs only when a call parameter
      // exists, and GetIdentDataAccessForInstanceDataBlock requires that call parameter.
      if (fInstruction.CallParameter.HasValue && ((ICallIdentDataAccess)callIdentDataAccess).IsPlainFBCall)
      {
        var instanceDataIdentDataAccess = IdentDataAccessBuilder.GetIdentDataAccessForInstanceDataBlock(fInstruction);
        // Example: with a call parameter and a plain FB call, a CPU comm or IO driver frame
        // library block gives FCodedBlockCallInstructionInfo with the instance ident. Any other
        // block gives FCallInstructionInfo with that ident.
        if (fInstruction.CalledBlock.IsFrameLibraryCpuCommBlock
         || fInstruction.CalledBlock.IsFrameLibraryIODriverBlock )
        {
          return new FCodedBlockCallInstructionInfo(fInstruction, callIdentDataAccess, m_DataTypeMapper, instanceDataIdentDataAccess);
        }
        // create an FCallInstructionInfo that handles a multi instance
        return new FCallInstructionInfo(fInstruction, callIdentDataAccess, m_DataTypeMapper, instanceDataIdentDataAccess);

      }
      // With no call parameter, or when the call is not a plain FB call, the same block split
      // applies but no instance ident is passed.
      if (fInstruction.CalledBlock.IsFrameLibraryCpuCommBlock
       || fInstruction.CalledBlock.IsFrameLibraryIODriverBlock )
      {
        return new FCodedBlockCallInstructionInfo(fInstruction, callIdentDataAccess, m_DataTypeMapper);
      }

      // if we have no call-parameter or no instance data block, just create a basic call info
      return new FCallInstructionInfo(fInstruction, callIdentDataAccess, m_DataTypeMapper);
    }

    private IFInstructionInfo CreateMacroInstructionInfo(IInstruction instruction)
    {
      return new FInstructionInfo((IMacroInstruction)instruction, IdentDataAccessBuilder.GetIdentDataAccessForInstruction((IMacroInstruction)instruction), m_DataTypeMapper);
    }

    private IFInstructionInfo CreateLabelInstructionInfo(IInstruction instruction)
    {
      // Expects exactly one Label parameter whose value is an ILabelValue, and Single throws
      // otherwise. IsLabel only checked that an Operand parameter is present.
      string labelName = ((ILabelValue)((IMacroInstruction)instruction).InterfaceParameters.Single(InterfaceParameterDefinitions.Label).Value).Label;
      return new FInstructionInfo((IMacroInstruction)instruction, IdentDataAccessBuilder.GetIdentDataAccessForLabel(labelName), m_DataTypeMapper);
    }

    private bool IsLabel(IInstruction fInstruction)
    {
      // A label is a marker instruction whose additional gate type is Label and that has at least
      // one Operand parameter.
      return fInstruction is IMacroInstruction
             && ((IMacroInstruction)fInstruction).GateType == GateType.MarkerInstruction
             && ((IMacroInstruction)fInstruction).AdditionalGateType == FGateType.Label
             && ((IMacroInstruction)fInstruction).InterfaceParameters.Any(InterfaceParameterDefinitions.Operand);
    }

    private bool IsLogicalOperationWithOneInput(IMacroInstruction fInstruction)
    {
      // Counts the Input parameters. For example, a CommentOr with one input returns true, and one
      // with two inputs returns false.
      return fInstruction.GateType == GateType.CommentOr // masked or fbd block
             && (fInstruction.InterfaceParameters.Count(InterfaceParameterDefinitions.Input) == 1);
    }
    #endregion
  }
}
