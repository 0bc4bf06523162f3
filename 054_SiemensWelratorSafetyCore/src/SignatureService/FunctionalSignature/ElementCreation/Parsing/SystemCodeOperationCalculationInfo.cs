/*
 * Holds a description of one system code operation for signature calculation, set once in the
 * constructor. It covers the code group, the operation type, the source and destination types, the
 * operand infos, the macro instruction it came from, how call cardinality is recognized and the
 * macro's interface parameters. The constructor checks only the operand infos, the macro
 * instruction and the cardinality value, and stores everything else as given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
   [DebuggerDisplay("{ DebugConvertDisplay() }")]
   internal class SystemCodeOperationCalculationInfo : ISystemCodeOperationCalculationInfo
   {
      public SystemCodeOperationCalculationInfo(SystemElreViatemSignatureCodeGroup group, SystemCodeOperationType operationType, TypeClass srcType, TypeClass destType, IEnumerable<ISystemCodeOperandCalculationInfo> operandInfos, IMacroInstruction relatedMacroInstruction, SafetySystemSignatureCallCardinalityRecognition callCardinalityRecognition, IEnumerable<IInterfaceParameter> relatedMacroInterfaceParameters)
      {
         if (operandInfos == null)
         {
            throw new ArgumentNullException(nameof(operandInfos));
         }
         if (relatedMacroInstruction == null)
         {
            throw new ArgumentNullException(nameof(relatedMacroInstruction));
         }
         // Enum.IsDefined rejects a value that matches no declared member, such as one cast from
         // an arbitrary integer.
         if (!Enum.IsDefined(typeof(SafetySystemSignatureCallCardinalityRecognition), callCardinalityRecognition))
         {
            throw new ArgumentOutOfRangeException(nameof(callCardinalityRecognition));
         }

         RelatedMacroInstruction = relatedMacroInstruction;
         OperandInfos = operandInfos;
         OperationType = operationType;
         SrcType = srcType;
         DestType = destType;
         Group = group;
         CallCardinalityRecognition = callCardinalityRecognition;
         RelatedMacroInterfaceParameters = relatedMacroInterfaceParameters;
      }

      public SystemElreViatemSignatureCodeGroup Group { get; }
      public SystemCodeOperationType OperationType { get; }
      public TypeClass SrcType { get; }
      public TypeClass DestType { get; }
      public IEnumerable<ISystemCodeOperandCalculationInfo> OperandInfos { get; }
      public IMacroInstruction RelatedMacroInstruction { get; }
      public SafetySystemSignatureCallCardinalityRecognition CallCardinalityRecognition { get; }
      public IEnumerable<IInterfaceParameter> RelatedMacroInterfaceParameters { get; }

      [UsedImplicitly]
      protected string DebugConvertDisplay()
      {
         // The list after the RelatedMacroInterfaceParameters label is built from OperandInfos.
         // Each operand shows its member name, or else its constant, or else the identificator
         // type of its first setup.
         return "Group = " + Group + " OperationType = " + OperationType + " SrcType = " + SrcType + " DestType = " + DestType + " RelatedMacroInstruction = " + RelatedMacroInstruction.Macro.DisplayName + " RelatedMacroInterfaceParameters = " + string.Join(",", OperandInfos.Select(t => t.HasMember ? t.Member.Name : (t.TryGetConstantValue(out var stringResult) ? stringResult : t.IdentificatorCalculationSetups.FirstOrDefault().IdentificatorType.ToString()) ?? ""));
      }
   }
}
