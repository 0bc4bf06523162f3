/*
 * Carries what one operation is described by: its code group and SystemCodeOperationType, source
 * and destination TypeClass, operand infos, the related macro instruction with its interface
 * parameters, and the call cardinality recognition.
 * ISystemCodeEntityFactory.CreateSystemCodeOperationCalculationInfo takes these same eight values
 * as parameters, in this order.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities
{
  interface ISystemCodeOperationCalculationInfo
  {
    SystemElreViatemSignatureCodeGroup Group { get; }

    SystemCodeOperationType OperationType { get; }

    TypeClass SrcType { get; }

    TypeClass DestType { get; }

    IEnumerable<ISystemCodeOperandCalculationInfo> OperandInfos { get; }

    IMacroInstruction RelatedMacroInstruction { get; }

    SafetySystemSignatureCallCardinalityRecognition CallCardinalityRecognition { get; }

    IEnumerable<IInterfaceParameter> RelatedMacroInterfaceParameters { get; }
  }
}
