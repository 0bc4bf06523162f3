/*
 * Supplies the force value column of a printed line and validates the value against the line's
 * operand. The checks run in a fixed order and the first match wins: missing input, constant
 * syntax, missing operand, operand syntax, operand data type, and finally whether the constant
 * fits the operand's range on the target. The error state found here goes to the base adapter.
 * VarValuePrinting looks up the line's Properties under the same id string and does not build a
 * debug value when that entry reports Error.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.VatService.Businesslogic.GenericResourceKeys;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
    /// <summary>
    /// Property adapter for force value column
    /// </summary>
    internal class ForceValuePropertyAdapter : VarLinePropertyAdapterBase
    {
        #region Overrides of VarLinePropertyAdapterBase
        /// <summary>
        /// Gets the used attribute id.
        /// </summary>
        protected override string AttributeId
        {
            // Must equal the id that VarValuePrinting.AttributeId returns for force jobs, because
            // both are used as keys into the line's Properties.
            get { return "ForceValue"; }
        }

        /// <summary>
        /// Gets the value of the force value.
        /// </summary>
        protected override object PropertyValue
        {
            // With no force value object the column prints an empty string rather than null.
            get { return VarLinePrinting.ForceValue == null ? string.Empty : VarLinePrinting.ForceValue.Value; }
        }
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="ForceValuePropertyAdapter"/> class. 
        /// </summary>
        public ForceValuePropertyAdapter(IVarLinePrinting varLinePrinting)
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
            IVarValuePrinting varValue = VarLinePrinting.ForceValue;
            // Value.None is returned when no check finds a fault.
            long attributeState = VatAttributeStates.Value.None;
            ErrorState errorState = ErrorState.Default;
            string errorDescription = string.Empty;
            string operandAddress = VarLinePrinting.OperandAddress;

            // No value object or no typed input means there is nothing to validate, so the line is
            // not flagged.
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
                errorDescription = "oh-hlp:CTForce/235";
                attributeState = VatAttributeStates.Value.SyntaxError;
            }
            else if (string.IsNullOrEmpty(operandAddress) && varAddress.Operand == null)
            {
                // The constant itself is well formed but there is no operand to check it against,
                // so no error is raised.
                errorState = ErrorState.Default;
                errorDescription = string.Empty;
            }
            else if (VatValidator.IsSyntaxErrorOperand(operandAddress, varAddress.Operand))
            {
                errorState = ErrorState.Error;
                errorDescription = "oh-hlp:CTForce/235";
                attributeState = VatAttributeStates.Value.SyntaxError;
            }
            else if (VatValidator.IsDataTypeErrorOperand(varAddress.Operand))
            {
                // Reached only when the operand parses; its data type cannot take a value, so the
                // range check below is skipped.
                errorState = ErrorState.Error;
                errorDescription = "oh-hlp:CTForce/237";
                attributeState = VatAttributeStates.Value.DataTypeMismatch;
            }
            else if (!VatValidator.ConstantFitsOperandRange(VarLinePrinting.Table.GetTarget(), 
                                                                VarLinePrinting.Table.Service.DebugService, 
                                                                varAddress.Operand, varValue.Constant, VarLinePrinting.DefaultFormat))
            {
                // The range check runs last because it needs a valid constant and a well-formed
                // operand. It asks whether the constant fits the operand, given the table's
                // target, the debug service and the line's default format.
                errorState = ErrorState.Error;
                errorDescription = "oh-hlp:CTForce/236";
                attributeState = VatAttributeStates.Value.RangeError;
            }

            // Stored once, after all checks, so the state and description always come from the
            // same branch.
            ErrorState = errorState;
            ErrorDescription = errorDescription;

            return attributeState;
        }
        #endregion
    }
}
