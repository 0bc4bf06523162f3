/*
 * Checks the values assigned to an instruction part's template variables against what its
 * instruction allows. CheckTemplateVariableValue looks up the instruction through the net's ident
 * manager, then checks cardinalities, operations and types in that order. Each kind takes values
 * from two sources: the lists stored on the part data, and the template values of the
 * instruction's usage at this compile unit and part. Every invalid value logs an
 * FLDChangeTemplateVariableError and makes the result false, but checking goes on.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Interface;
using System;

using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Impl
{
   using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
   using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
   using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
   using System.Collections.Generic;

   internal class InstructionPartCheckTemplateVariableValuesCurrent : InstructionPartBaseCurrent, ICheckTemplateVariableValuesCurrent
   {
      public InstructionPartCheckTemplateVariableValuesCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
         : base(netBase, createInstructionPartExchangeToDecorate)
      {
      }

      /// <summary>
      /// The cast throws InvalidCastException unless NetBase is a
      /// NetCheckTemplateVariableValuesCurrent.
      /// </summary>
      private IIdentManager IdentManager
      {
         get { return ((NetCheckTemplateVariableValuesCurrent)NetBase).IdentManager; }
      }

      private int CompileUnitRefId
      {
         get { return ((NetCheckTemplateVariableValuesCurrent)NetBase).CompileUnitRefId; }
      }

      private IErrorFeedback ErrorFeedback
      {
         get { return NetBase.ErrorFeedback; }
      }

      /// <summary>
      /// A missing instruction ident reference falls back to 0, and the as cast yields null when
      /// the ident found is not an IInstruction.
      /// </summary>
      private IInstruction GetInstructionIdent()
      {
         return IdentManager.Get(this.InstructionData.InstructionIdentRefId.GetValueOrDefault()) as IInstruction;
      }

      private bool CheckTemplateCardinalityValue(IInstruction instruction)
      {
         bool result = true;
         // Stored cardinalities are already ints and go straight to the range check.
         if (PartData.TemplateCardinalities != null && PartData.TemplateCardinalities.Any())
         {
            foreach (var variable in PartData.TemplateCardinalities)
            {
               result &= CheckTemplateCardianlityValue(instruction, variable.Name, variable.Cardinality);
            }
         }

         // GetTemplateValuesFromInstruction yields an empty list when no usage exists for this
         // location.
         foreach (var templateParameter in GetTemplateValuesFromInstruction(instruction).Where(a => a.Type == TemplateType.Cardinality))
         {
            int intValue;
            // Usage values are strings; one that does not parse as an int is logged as an error,
            // and assigning the false return has the same effect as &=.
            if (int.TryParse(templateParameter.Value, out intValue))
            {
               result &= CheckTemplateCardianlityValue(instruction, templateParameter.Name, intValue);
            }
            else
            {
               result = LogTemplateValueError(templateParameter.Name, TemplateType.Cardinality);
            }
         }

         return result;
      }

      /// <summary>
      /// Any value below 0 or above 2048 fails. Otherwise, if the instruction declares a parameter
      /// of this name, compared ignoring case, the value must lie within that parameter's Min and
      /// Max; a name the instruction does not declare passes. For example, 5 against Min 1 and Max
      /// 4 fails, and 3 passes.
      /// </summary>
      private bool CheckTemplateCardianlityValue(IInstruction instruction, string templateCardinalityName, int cardValue)
      {
         bool result = true;

         if (cardValue < 0)
         {
            result = LogTemplateValueError(templateCardinalityName, TemplateType.Cardinality);
         }
         else if (cardValue > 2048)
         {
            result = LogTemplateValueError(templateCardinalityName, TemplateType.Cardinality);
         }
         else if (instruction.TemplateParameterInfo.Any(a => String.Equals(a.Name, templateCardinalityName, StringComparison.InvariantCultureIgnoreCase)))
         {
            var templateParameter = instruction.TemplateParameterInfo.Where(a => String.Equals(a.Name, templateCardinalityName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (cardValue > templateParameter.Max)
            {
               result = LogTemplateValueError(templateCardinalityName, TemplateType.Cardinality);
            }
            else if (cardValue < templateParameter.Min)
            {
               result = LogTemplateValueError(templateCardinalityName, TemplateType.Cardinality);
            }
         }

         return result;
      }

      /// <summary>
      /// The compiler string selects which operations the library element services offer for a
      /// template name.
      /// </summary>
      private bool CheckTemplateOperationValue(IInstruction instruction, string compiler)
      {
         bool result = true;
         if (PartData.TemplateOperations != null && PartData.TemplateOperations.Any())
         {
            foreach (var variable in PartData.TemplateOperations)
            {
               result &= CheckTemplateOperationValue(instruction, compiler, variable.Name, variable.Operation);
            }
         }
         // Operation values from the usage are already strings and are checked as they stand.
         foreach (var templateParameter in GetTemplateValuesFromInstruction(instruction).Where(a => a.Type == TemplateType.Operation))
         {
            result &= CheckTemplateOperationValue(instruction, compiler, templateParameter.Name, templateParameter.Value);
         }
         return result;
      }

      private bool CheckTemplateOperationValue(IInstruction instruction, string compiler, string templateOperationName, string operation)
      {
         bool result = true;
         // The value must match one of the operations returned for this name and compiler,
         // ignoring case, so add matches ADD; a null list fails as well.
         var templateOperations = instruction.LibraryElementServices.GetTemplateOperations(templateOperationName, compiler);
         if (templateOperations == null || !templateOperations.Any(a => string.Equals(a, operation, StringComparison.InvariantCultureIgnoreCase)))
         {
            result = LogTemplateValueError(templateOperationName, TemplateType.Operation);
         }
         return result;
      }

      private bool CheckTemplateTypeValue(IInstruction instruction, string compiler)
      {
         bool result = true;
         if (PartData.TemplateTypes != null && PartData.TemplateTypes.Any())
         {
            foreach (var variable in PartData.TemplateTypes)
            {
               // Stored types are compared by their type name, and usage values by their string.
               result &= CheckTemplateTypeValue(instruction, compiler, variable.Name, variable.Type.Name);
            }
         }
         foreach (var templateParameter in GetTemplateValuesFromInstruction(instruction).Where(a => a.Type == TemplateType.Type))
         {
            result &= CheckTemplateTypeValue(instruction, compiler, templateParameter.Name, templateParameter.Value);
         }
         return result;
      }

      private bool CheckTemplateTypeValue(IInstruction instruction, string compiler, string templateTypeName, string type)
      {
         bool result = true;
         // Same rule as for operations: a null list, or no type whose name matches ignoring case,
         // logs an error.
         IList<ISplSwType> templateTypes = instruction.LibraryElementServices.GetTemplateParameterTypes(templateTypeName, compiler);
         if (templateTypes == null || !templateTypes.Any(a => string.Equals(a.Name, type, StringComparison.InvariantCultureIgnoreCase)))
         {
            result = LogTemplateValueError(templateTypeName, TemplateType.Type);
         }
         return result;
      }

      private bool LogTemplateValueError(string variableName, TemplateType templateType)
      {
         // The extended error info carries the part UId, the variable name and the template kind.
         // The method always returns false, so callers can assign it or combine it into their
         // result.
         ErrorFeedback.LogPartError(ErrorKind.FLDChangeTemplateVariableError, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, PartData.UId, null, null, null, null, null, null, null, null, variableName, templateType, null));
         return false;
      }

      private IList<TemplateValue> GetTemplateValuesFromInstruction(IInstruction instruction)
      {
         // Returns an empty list when the instruction has no usage at this compile unit and part UId; a
         // missing UId falls back to 0.
         return instruction.GetInstructionUsageForLocation(CompileUnitRefId, PartData.UId.GetValueOrDefault())?.TemplateValueHandler.GetTemplateValues() ?? new List<TemplateValue>();
      }

      /// <summary>
      /// All three checks run even after a failure, since &amp;= does not short-circuit, so every
      /// invalid value of every kind is logged. Operations and types are looked up with the same
      /// fixed compiler identifier.
      /// </summary>
      public bool CheckTemplateVariableValue()
      {
         bool result = true;
         IInstruction instruction = GetInstructionIdent();

         result &= CheckTemplateCardinalityValue(instruction);
         result &= CheckTemplateOperationValue(instruction, "Siemens.Welrator.IECPL");
         result &= CheckTemplateTypeValue(instruction, "Siemens.Welrator.IECPL");
         return result;
      }
   }
}
