/*
 * Instruction part decorator that receives template values (cardinalities, operations and types)
 * and writes them into its V14 part data. It exposes the instruction ident ref id that the net
 * hands to the copy algorithm. SetTemplateValues first clears all three template lists and then
 * refills them, so each call replaces what an earlier call wrote instead of adding to it. Errors
 * go to the error feedback of the owning net.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.Algorithm;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V14.Impl
{
    internal class InstrPartCopyTempValuesFromIInstToPartV14 : InstructionPartBaseV14
    {
        #region construction
        public InstrPartCopyTempValuesFromIInstToPartV14(NetBaseV14 netBase
                                                       , Func<IExchangePartV14> createPartExchangeToDecorate
                                                        )
            : base(netBase, createPartExchangeToDecorate)
        { }
        #endregion construction

        #region properties

        /// <summary>
        /// Casts the base net to the copy net to reach its error feedback; the cast throws
        /// InvalidCastException if the part belongs to a net of another type.
        /// </summary>
        private NetCopyTempValuesFromIInstToPartV14 Net
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Use of internal method which ensures initialization is done.")]
            get { return (NetCopyTempValuesFromIInstToPartV14)NetBase; }
        }

        private IErrorFeedback ErrorFeedback
        {
            get { return Net.ErrorFeedback; }
        }
        #endregion properties

        #region public methods
        /// <summary>
        /// The net passes this to the copy algorithm, together with the part UId, to select the
        /// values to copy.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Use of internal method which ensures initialization is done.")]
        public int? InstructionRefId
        {
            get { return InstructionData.InstructionIdentRefId; }
        }
        #endregion public methods

        #region private methods
        /// <summary>
        /// The null-conditional clears leave absent lists as they are.
        /// </summary>
        private void PurgeTemplateValues()
        {
            PartData.TemplateCardinalities?.Clear();
            PartData.TemplateOperations?.Clear();
            PartData.TemplateTypes?.Clear();
        }

        /// <summary>
        /// Returns false if any value has an unknown type or a cardinality that is not an integer.
        /// Each bad value is logged and skipped, while the rest are still written.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Use of internal method which ensures initialization is done.")]
        public bool SetTemplateValues(IList<TemplateValue> templateValues
                                    , IOperandTypeStringConverter operandTypeStringConverter
                                     )
        {
            bool success = true;

            // Cleared before the null check, so passing null removes all template values from the
            // part.
            this.PurgeTemplateValues();

            // A null list means there is nothing to set; the converter is required only when there
            // are values to convert.
            if (templateValues != null)
            {
                //contract : if no templatevalues are passed the caller wants to set nothing
                if (operandTypeStringConverter == null) { throw new ArgumentNullException("operandTypeStringConverter"); }

                foreach (TemplateValue templateValue in templateValues)
                {
                    switch (templateValue.Type)
                    {
                        case TemplateType.Cardinality:
                            {
                                int refValue;
                                // For example "4" gives cardinality 4, while "n" fails, logs
                                // UnhandledValue and adds no entry; the break leaves the switch
                                // and the loop moves on.
                                if (!int.TryParse(templateValue.Value, out refValue))
                                {
                                    success = false;
                                    ErrorFeedback.LogPartError(ErrorKind.UnhandledValue);
                                    break;
                                }

                                PartData.TemplateCardinalities.Add(new TemplateCardinalityV14()
                                {
                                    Name = templateValue.Name,
                                    Cardinality = refValue,
                                });
                                break;
                            }

                        case TemplateType.Operation:
                            {
                                PartData.TemplateOperations.Add(new TemplateOperationV14()
                                {
                                    Name = templateValue.Name,
                                    Operation = templateValue.Value,
                                });
                                break;
                            }

                        case TemplateType.Type:
                            {
                                // The value text goes through the converter to become the operand
                                // software type.
                                PartData.TemplateTypes.Add(new TemplateTypeV14()
                                {
                                    Name = templateValue.Name,
                                    Auto = false, // never in LAD/FBD
                                    Type = operandTypeStringConverter.GetOperandSoftwareType(templateValue.Value),
                                });
                                break;
                            }

                        // Any template type other than the three handled ones is logged as
                        // UnhandledValue and makes the result false.
                        default:
                            {
                                success = false;
                                ErrorFeedback.LogPartError(ErrorKind.UnhandledValue);
                                break;
                            }
                    }
                }
            }

            return success;
        }
        #endregion private methods
    }
}
