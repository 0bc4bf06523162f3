/*
 * Creates the entities that describe parsed code for signature calculation. Identificator setups
 * come either from a callable plus its signature info, or from a call plus a fixed uint constant.
 * Operand infos come from a compile interface member with its setups, from a single setup, from an
 * interface value constant, or from no input at all for an empty constant. Operation infos are
 * made from eight values in one call.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities
{
  interface ISystemCodeEntityFactory
  {
    IIdentificatorCalculationSetup CreateIdentificatorCalculationSetup(
      ICallable callable,
      ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo);

    IIdentificatorCalculationSetup CreateIdentificatorCalculationSetupForFixedConstants(
      IGenericInstruction call,
      uint constant);

    ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfo(
      ICompileInterfaceMember compileInterfaceMember,
      IEnumerable<IIdentificatorCalculationSetup> operandPartCalculationlInfos);

    ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfo(
      IIdentificatorCalculationSetup identificationSetup);

    /// <summary>
    /// Parameters line up, in order and by type, with the eight properties of
    /// ISystemCodeOperationCalculationInfo, from Group through RelatedMacroInterfaceParameters.
    /// </summary>
    ISystemCodeOperationCalculationInfo CreateSystemCodeOperationCalculationInfo(
       SystemElreViatemSignatureCodeGroup elreViatemSignatureCodeGroupOfMove,
       SystemCodeOperationType systemCodeOperationType,
       Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcType,
       Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass destType,
       IEnumerable<ISystemCodeOperandCalculationInfo> codeOperandCalculationInfos,
       IMacroInstruction macroInstruction,
       SafetySystemSignatureCallCardinalityRecognition callCardinalityRecognition,
       IEnumerable<IInterfaceParameter> relatedMacroInterfaceParameters);

    ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfoForConstant(
      IInterfaceValue interfaceValue);

    ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfoForEmptyConstant();
    }
}
