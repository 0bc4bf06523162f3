/*
 * Transforms loop-end correction-block groups into global-context data. The group's own elements
 * are always added. If the group contains block calls, every global that the jump-label state
 * reports as read and written, except those the group already maps, also gets an entry. These
 * entries are sorted by data block and given a loop-end correction calculation context each.
 * D-correction parameters get a zero-valued placeholder context. Every other global gets a
 * disableable context built on a virtual B-signature, and that context is also registered in the
 * variable state.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class LoopEndCorrectionBlockContextGroupTransition : CorrectionBlockContextGroupTransitionBase<IJumpLabelVariableReadWriteContextState>
  {
    private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

    public LoopEndCorrectionBlockContextGroupTransition(System.Func<IGlobalContextGroup, bool> handlesContextGroup,
      IGlobalTreeFactory globalTreeFactory, IInterfaceValueFactory interfaceValueFactory, ICodedTree codedTree, IIdentifierMappingFactory identifierMappingFactory)
      : base(handlesContextGroup, globalTreeFactory, interfaceValueFactory, codedTree)
    {
      m_IdentifierMappingFactory = identifierMappingFactory;
    }

    protected override void Transform(ICorrectionBlockContextGroup correctionBlockContextGroup, IGlobalFProgramCallContext callContext, IVariableContextState variableContextState,
      IJumpLabelVariableReadWriteContextState jumpVariableContextState)
    {
      // The group's own elements are added first and unconditionally; the extra correction entries
      // follow only when block calls are present.
      AddElements(variableContextState, correctionBlockContextGroup, callContext);
      if (correctionBlockContextGroup.ContainsBlockCalls)
      {
        AddCorrectionElementsWhichHaveNoLocalRepresentationForLe(correctionBlockContextGroup, callContext, variableContextState, jumpVariableContextState);
      }
    }

    private void AddCorrectionElementsWhichHaveNoLocalRepresentationForLe(ICorrectionBlockContextGroup correctionBlockContextGroup, IGlobalFProgramCallContext callContext, IVariableContextState variableContextState,
      IJumpLabelVariableReadWriteContextState jumpLabelVariableWriteContextState)
    {
      // Select is deferred, so the mapping to DB values runs only when the exclusion below
      // enumerates it; these mapped values are the ones left out of the extra entries.
      var interfaceValuesWithReferenceToVariableContextState = correctionBlockContextGroup.Select(t => MapElementToDb(t, callContext));
      var interfaceValues = jumpLabelVariableWriteContextState.GetFirstReadAndWrittenContextExcept(interfaceValuesWithReferenceToVariableContextState);

      // The remaining values are materialised, sorted by data block and passed to the base
      // builder, which calls the lambda to get the calculation context for each value.
      BuildCorrectionBlockDataStructure(jumpLabelVariableWriteContextState, correctionBlockContextGroup, callContext, GetDataBlockSortedGlobalValues(interfaceValues.ToList()),
        av => GetCalculationLoopEndCorrectionContext(correctionBlockContextGroup, variableContextState, jumpLabelVariableWriteContextState, callContext, av));
    }

    private ICalculationFormulaContext GetCalculationLoopEndCorrectionContext(ICorrectionBlockContextGroup correctionBlockContextGroup, IVariableContextState variableContextState,
      IJumpLabelVariableReadWriteContextState jumpLabelVariableWriteContextState, IGlobalFProgramCallContext callContext, IEvtalinbleValue externalGlobal)
    {
      // D-correction parameters get one calculation context with value 0, used for both arguments,
      // and they skip the variable-state registration below.
      if (CodedProtectionIdAccess.IsA_DCorrParameter(externalGlobal.CompileIntefaceMember))
      {
        var resultCalculationContext = GlobalTreeFactory.CreateCalculationContext(0, "No Value, only add with d-substraction",callContext.CalculationContext.DirectionType);
        return GlobalTreeFactory.CreateCalculationLoopEndCorrectionContext(resultCalculationContext, resultCalculationContext);
      }

      // The element corrected at the loop end is taken from the jump-label state for this global.
      var elementWhichWillBeCorrectedAtTheEndOfLoop = jumpLabelVariableWriteContextState.GrabLastWrittenContextInJumpLabelBlockBeforeContextBeforeJlOf(externalGlobal);

      // The virtual B-signature mapping combines the current block, the global's interface member
      // and this group's label name, and its value and name then seed a calculation context
      // chained to the call context's own.
      var bSignature = m_IdentifierMappingFactory.CreateVirtualBSignatureMapping(callContext.BlockContext.BlockContextGroup.Block.Block, externalGlobal.CompileIntefaceMember, correctionBlockContextGroup.CorrectionLabelName).GetOrCreateBSignature();
      var calculationContext = GlobalTreeFactory.CreateCalculationContext(bSignature.BSignatureValue, bSignature.SignatureName, callContext.CalculationContext.DirectionType, callContext.CalculationContext);

      // Wraps the new context so that it can be disabled, tied to the element corrected at the
      // loop end.
      var disabeablePossibility = GlobalTreeFactory.CreateDisableableCalculationContext(calculationContext, elementWhichWillBeCorrectedAtTheEndOfLoop);

      // The same disableable context is registered as possibly disabled and then set as the
      // global's write in the variable state.
      variableContextState.RegisterPotentiallyToBeDisabled(externalGlobal, disabeablePossibility);
      variableContextState.SetWrite(externalGlobal, disabeablePossibility);

      // The result pairs the element corrected at the loop end with the new disableable context.
      return GlobalTreeFactory.CreateCalculationLoopEndCorrectionContext(elementWhichWillBeCorrectedAtTheEndOfLoop, disabeablePossibility);
    }
  }
}
