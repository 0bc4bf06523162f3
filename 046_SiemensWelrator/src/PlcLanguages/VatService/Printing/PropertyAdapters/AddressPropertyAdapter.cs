/*
 * Supplies the printed address text for one variable line and decides how that address is marked
 * as an error. ReValidateCurrentValue checks the address in a fixed order, and the first check
 * that matches decides the result: an empty address, then an operand syntax error, then an operand
 * data-type error. Each branch chooses an ErrorState, an ErrorDescription and an attribute state.
 * The error state and description are written to the base adapter once, after all checks. Because
 * the syntax check comes first, an address that has both faults is reported as a syntax error.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.VatService.Businesslogic.GenericResourceKeys;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
    /// <summary>
    /// Property adapter for the address column
    /// </summary>
    internal sealed class AddressPropertyAdapter : VarLinePropertyAdapterBase
    {
        #region Overrides of VarLinePropertyAdapterBase
        /// <summary>
        /// Gets the used attribute id.
        /// </summary>
        protected override string AttributeId
        {
            // Key that identifies this column among the line's attributes.
            get { return "Address"; }
        }

        /// <summary>
        /// Gets the value of the address.
        /// </summary>
        protected override object PropertyValue
        {
            // Returns the raw address text; the line's Address object is dereferenced without a
            // null check, so every line must carry one.
            get { return VarLinePrinting.Address.Address; }
        }
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressPropertyAdapter"/> class. 
        /// </summary>
        public AddressPropertyAdapter(IVarLinePrinting varLinePrinting)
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
            // Starts as no error with the default address state; these values are kept when the
            // address is empty.
            long attributeState = VatAttributeStates.Address.Default;
            IVarAddressPrinting varAddress = VarLinePrinting.Address;
            ErrorState errorState = ErrorState.Default;
            string errorDescription = string.Empty;

            // An empty or null address is not an error, so a blank line prints unmarked.
            if (string.IsNullOrEmpty(varAddress.Address))
            {
                errorState = ErrorState.Default;
                errorDescription = string.Empty;
            }
            else if (VatValidator.IsSyntaxErrorOperand(varAddress.Address, varAddress.Operand))
            {
                errorState = ErrorState.Error;
                // Force tables and ordinary tables use different description strings for the same
                // syntax fault.
                if (VarLinePrinting.Table.IsForceTable == true)
                {
                    errorDescription = "oh-hlp:CTForce/233";
                }
                else
                {
                    errorDescription = "oh-hlp:CTVAT/26";
                }
                attributeState = VatAttributeStates.Address.SyntaxError;
            }
            else if (VatValidator.IsDataTypeErrorOperand(varAddress.Operand))
            {
                errorState = ErrorState.Error;

                // Members of an instance DB without memory get a localized tooltip text and their
                // own attribute state instead of the generic data-type mismatch.
                if (VarLinePrinting != null && VarLinePrinting.Address != null && VarLinePrinting.Address.IsMemberWithoutMemoryInDB())
                {
                    errorDescription = (string)VatService.GetMultiLanguageString("Tooltip.UnsupportedIDBOperandCannotBeMonitoredOrModified",
                                                            "Siemens.Welrator.Lang.VATViewer.dll",
                                                            "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");

                    attributeState = VatAttributeStates.Address.StructOperandOfIDBInOutSectionCannotBeMonitoredOrModified;
                }
                else
                {
                    // As with syntax errors, the description string depends on whether the table
                    // is a force table.
                    if (VarLinePrinting.Table.IsForceTable == true)
                    {
                        errorDescription = "oh-hlp:CTForce/237";
                    }
                    else
                    {
                        errorDescription = "oh-hlp:CTVAT/30";
                    }
                    attributeState = VatAttributeStates.Address.DataTypeMismatch;
                }
            }

            // Every branch sets both local values, so ErrorState and ErrorDescription are always
            // replaced as a consistent pair.
            ErrorState = errorState;
            ErrorDescription = errorDescription;

            return attributeState;
        }
        #endregion
    }
}
