/*
 * Supplies the modify value column of a printed line and validates it with the same ordered checks
 * as the force value column. Those checks are missing input, constant syntax, missing operand,
 * operand syntax, operand data type and operand range, and the first match decides the result.
 * Only the description strings differ from the force column. The resulting error state is written
 * to the base adapter under the id that VarValuePrinting uses for modify jobs.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.VatService.Businesslogic.GenericResourceKeys;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
    /// <summary>
    /// Property adapter for modify value column
    /// </summary>
    internal class ModifyValuePropertyAdapter : VarLinePropertyAdapterBase
    {
        #region Overrides of VarLinePropertyAdapterBase
        /// <summary>
        /// Gets the used attribute id.
        /// </summary>
        protected override string AttributeId
        {
            // Must equal the id that VarValuePrinting.AttributeId returns for modify jobs, because
            // both are used as keys into the line's Properties.
            get { return "ModifyValue"; }
        }

        /// <summary>
        /// Gets the value of the modify value.
        /// </summary>
        protected override object PropertyValue
        {
            // With no modify value object the column prints an empty string rather than null.
            get { return VarLinePrinting.ModifyValue == null ? string.Empty : VarLinePrinting.ModifyValue.Value; }
        }
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyValuePropertyAdapter"/> class. 
        /// </summary>
        public ModifyValuePropertyAdapter(IVarLinePrinting varLinePrinting)
            : base(varLinePrinting)
        { }
        #endregion

        #region Revalidation

        /// <summary>
        /// Revalidates the current value.
        /// </summary>
        /// <returns>
        /// The attribut state of the current value.
        /// </returns>
        protected override long ReValidateCurrentValue()
        {
            IVarAddressPrinting varAddress = VarLinePrinting.Address;
            IVarValuePrinting varValue = VarLinePrinting.ModifyValue;
            // This initial value is replaced two lines below before any check reads it.
            long attributeState = VatAttributeStates.Address.Default;
            ErrorState errorState = ErrorState.Default;
            string errorDescription = string.Empty;
            string operandAddress = VarLinePrinting.OperandAddress;

            // Value.None is the state that is actually returned when every check passes.
            attributeState = VatAttributeStates.Value.None;

            // No value object or empty input: nothing to validate, no error.
            if (varValue == null || string.IsNullOrEmpty(varValue.InputString))
            {
                errorState = ErrorState.Default;
                errorDescription = string.Empty;
            }
            else if (VatValidator.IsSyntaxErrorConstant(varValue.InputString, varValue.Constant))
            {
                errorState = ErrorState.Error;
                // Constant syntax errors and operand syntax errors share this description string
                // and the SyntaxError state.
                errorDescription = "oh-hlp:CTVAT/28";
                attributeState = VatAttributeStates.Value.SyntaxError;
            }
            else if (string.IsNullOrEmpty(operandAddress) && varAddress.Operand == null)
            {
                // A valid constant with no operand address and no parsed operand is left
                // unflagged.
                errorState = ErrorState.Default;
                errorDescription = string.Empty;
            }
            else if (VatValidator.IsSyntaxErrorOperand(operandAddress, varAddress.Operand))
            {
                errorState = ErrorState.Error;
                errorDescription = "oh-hlp:CTVAT/28";
                attributeState = VatAttributeStates.Value.SyntaxError;
            }
            else if (VatValidator.IsDataTypeErrorOperand(varAddress.Operand))
            {
                // The operand's data type cannot take a value, so the range check is not reached.
                errorState = ErrorState.Error;
                errorDescription = "oh-hlp:CTVAT/30";
                attributeState = VatAttributeStates.Value.DataTypeMismatch;
            }
            else if (!VatValidator.ConstantFitsOperandRange(VarLinePrinting.Table.GetTarget(), 
                                                            VarLinePrinting.Table.Service.DebugService, 
                                                            varAddress.Operand, varValue.Constant, VarLinePrinting.DefaultFormat))
            {
                // Runs last because it needs both a parsed constant and an operand whose data type
                // is usable.
                errorState = ErrorState.Error;
                errorDescription = "oh-hlp:CTVAT/29";
                attributeState = VatAttributeStates.Value.RangeError;
            }

            // Written once, so every branch leaves a matching state and description on the
            // adapter.
            ErrorState = errorState;
            ErrorDescription = errorDescription;

            return attributeState;
        }
        #endregion
    }
}
