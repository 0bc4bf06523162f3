/*
 * V12 counterpart of the instruction part decorator. The owning net calls SetTemplateValues with
 * the values found for InstructionRefId. The method empties the part's cardinality, operation and
 * type lists and refills them by value kind. For types, a converter result of TypeClass.None named
 * "None" is replaced by a compatibility wrapper type built from the raw string. Unparsable
 * integers and unknown kinds are logged and make the result false.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V12.Impl
{
    internal class InstrPartCopyTempValuesFromIInstToPartV12 : InstructionPartBaseV12
    {
        public InstrPartCopyTempValuesFromIInstToPartV12(NetBaseV12 netBase, Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }
        /// <summary>
        /// The cast requires the owning net to be a NetCopyTempValuesFromIInstToPartV12; otherwise
        /// reading the feedback throws.
        /// </summary>
        private IErrorFeedback ErrorFeedback => ((NetCopyTempValuesFromIInstToPartV12)NetBase).ErrorFeedback;

        /// <summary>
        /// Nullable instruction ident passed with UId to the net's lookup.
        /// </summary>
        public int? InstructionRefId => InstructionData.InstructionIdentRefId;

        /// <summary>
        /// Lists that are null are skipped rather than treated as an error.
        /// </summary>
        private void PurgeTemplateValues()
        {
            if(PartData.TemplateCardinalities != null)
            {
                PartData.TemplateCardinalities.Clear();
            }
            if(PartData.TemplateOperations != null)
            {
                PartData.TemplateOperations.Clear();
            }
            if(PartData.TemplateTypes != null)
            {
                PartData.TemplateTypes.Clear();
            }
        }

        /// <summary>
        /// Returns true only if every entry was accepted. Rejected entries are logged one by one
        /// and do not stop the loop.
        /// </summary>
        public bool SetTemplateValues(IList<TemplateValue> templateValues, IOperandTypeStringConverter operandTypeStringConverter)
        {
            Boolean success = true;

            // Clearing first keeps earlier values from accumulating across calls, and a null list
            // leaves all three lists empty.
            this.PurgeTemplateValues();
            if (templateValues != null)
            {
                foreach(TemplateValue templateValue in templateValues)
                {
                    // The converter check sits inside the loop, so a null converter with an empty
                    // list passes. It throws only once a value is present, even if that value is
                    // an Int or Operator entry.
                    if (operandTypeStringConverter == null)
                        throw new ArgumentNullException("operandTypeStringConverter");

                    switch (templateValue.Type)
                    {
                        case TemplateType.Int:
                            int i;
                            // For example, "12" yields cardinality 12, while "x1" or an
                            // overflowing "99999999999" fails TryParse and adds nothing for that
                            // name.
                            if (!Int32.TryParse(templateValue.Value, out i))
                            {
                                success = false;
                                ErrorFeedback.LogPartError(ErrorKind.UnhandledValue);
                            }
                            else
                            {
                                TemplateCardinalityV12 tci = new TemplateCardinalityV12() { Name = templateValue.Name, Cardinality = i };
                                PartData.TemplateCardinalities.Add(tci);
                            }
                            break;
                        case TemplateType.Operator:
                            // The operator string is copied unchanged.
                            TemplateOperationV12 tco = new TemplateOperationV12() { Name = templateValue.Name, Operation = templateValue.Value };
                            PartData.TemplateOperations.Add(tco);
                            break;
                        case TemplateType.Type:
                            var value = templateValue.Value;
                            // The converter's result is kept as it is unless the check below
                            // replaces it.
                            var type = operandTypeStringConverter.GetOperandSoftwareType(value);
                            // Substitution needs a non-blank value that the converter mapped to
                            // TypeClass.None. A blank value keeps the converter's result
                            // untouched.
                            if (!String.IsNullOrWhiteSpace(value) && type.TypeClass == TypeClass.None)
                            {
                                // The name comparison ignores case, so "none" and "NONE" both
                                // match the TypeClass.None text.
                                if (TypeClass.None.ToString().Equals(type.Name, StringComparison.OrdinalIgnoreCase))
                                {
                                    // The replacement comes from the compatibility wrapper factory
                                    // and uses the same TypeClass and Rid plus the original value
                                    // string.
                                    type = SplTypes.GetCompatibilityWrapperFactory().CreateType(type.TypeClass, type.Rid, value);
                                }
                            }
                            // Auto is false since the type comes from the looked-up value rather
                            // than being left open.
                            TemplateTypeV12 tct = new TemplateTypeV12() { Name = templateValue.Name, Auto = false, Type = type };
                            PartData.TemplateTypes.Add(tct);
                            break;
                        default:
                            // Unknown template kinds are logged, skipped and make the result
                            // false.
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
