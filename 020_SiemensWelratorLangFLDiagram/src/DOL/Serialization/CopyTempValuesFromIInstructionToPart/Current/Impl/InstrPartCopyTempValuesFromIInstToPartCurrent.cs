/*
 * Decorates an instruction part so that its template values can be replaced with values found for
 * the instruction it refers to. The owning net calls SetTemplateValues during its UpdateData,
 * passing the list it obtained for InstructionRefId. The method empties the part's cardinality,
 * operation and type lists and refills them by value kind. It returns false and logs a part error
 * for each entry it cannot take.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.Current.Impl
{
    internal class InstrPartCopyTempValuesFromIInstToPartCurrent : InstructionPartBaseCurrent
    {
        public InstrPartCopyTempValuesFromIInstToPartCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Reads the feedback from the owning net, so this part only works under a
        /// NetCopyTempValuesFromIInstToPartCurrent. Under any other net type the cast throws.
        /// </summary>
        private IErrorFeedback ErrorFeedback => ((NetCopyTempValuesFromIInstToPartCurrent)NetBase).ErrorFeedback;

        /// <summary>
        /// Nullable ident of the referenced instruction. The net passes it, together with the
        /// part's UId, to the lookup that yields this part's template values.
        /// </summary>
        public int? InstructionRefId => InstructionData.InstructionIdentRefId;

        /// <summary>
        /// Each list is cleared only if it exists, so a part without one of the template lists
        /// passes through here without error.
        /// </summary>
        private void PurgeTemplateValues()
        {
            if (PartData.TemplateCardinalities != null)
            {
                PartData.TemplateCardinalities.Clear();
            }
            if (PartData.TemplateOperations != null)
            {
                PartData.TemplateOperations.Clear();
            }
            if (PartData.TemplateTypes != null)
            {
                PartData.TemplateTypes.Clear();
            }
        }

        /// <summary>
        /// Returns true only when every entry was taken. A bad entry is skipped and logged, while
        /// the remaining entries are still added.
        /// </summary>
        public bool SetTemplateValues(IList<TemplateValue> templateValues, IOperandTypeStringConverter operandTypeStringConverter)
        {
            Boolean success = true;

            // Purging first keeps old values from mixing with new ones. A null templateValues
            // therefore leaves the part with empty template lists.
            PurgeTemplateValues();
            if (templateValues != null)
            {
                // Checked only when values were passed, but before the loop, so even an empty list
                // needs a converter.
                if (operandTypeStringConverter == null)
                    throw new ArgumentNullException("operandTypeStringConverter");

                foreach (TemplateValue templateValue in templateValues)
                {
                    var templateType = templateValue.Type;
                    switch (templateType)
                    {
                        case TemplateType.Int:
                            int i;
                            // For example, Value "4" adds cardinality 4 under the entry's name.
                            // "abc" or "3000000000" (beyond Int32) fails to parse, so nothing is
                            // added for that name and the result becomes false.
                            if (!Int32.TryParse(templateValue.Value, out i))
                            {
                                success = false;
                                ErrorFeedback.LogPartError(ErrorKind.UnhandledValue);
                            }
                            else
                            {
                                TemplateCardinalityCurrent tci = new TemplateCardinalityCurrent() { Name = templateValue.Name, Cardinality = i };
                                PartData.TemplateCardinalities.Add(tci);
                            }
                            break;
                        case TemplateType.Operator:
                            // The operator text is stored exactly as given, without any check.
                            TemplateOperationCurrent tco = new TemplateOperationCurrent() { Name = templateValue.Name, Operation = templateValue.Value };
                            PartData.TemplateOperations.Add(tco);
                            break;
                        case TemplateType.Type:
                            // Auto is false because the type is fixed by the looked-up value,
                            // which the converter turns from a string into an operand software
                            // type.
                            TemplateTypeCurrent tct = new TemplateTypeCurrent() { Name = templateValue.Name, Auto = false, Type = operandTypeStringConverter.GetOperandSoftwareType(templateValue.Value) };
                            PartData.TemplateTypes.Add(tct);
                            break;
                        default:
                            // Any TemplateType not handled above is logged and skipped, and the
                            // method's result becomes false.
                            success = false;
                            ErrorFeedback.LogPartError(ErrorKind.UnhandledValue);
                            break;
                    }
                }
            }

            return success;
        }
    }
}
