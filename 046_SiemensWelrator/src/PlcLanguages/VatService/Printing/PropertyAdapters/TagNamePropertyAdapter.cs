using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
	/// <summary>
	/// Implements a property adapter of a <see cref="IVarLinePrinting"/> attribute.
	/// </summary>
	internal class TagNamePropertyAdapter : VarLinePropertyAdapterBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TagNamePropertyAdapter"/>
		/// class for the type <see cref="IVarLinePrinting"/>.
		/// </summary>
		/// <param name="varLinePrinting"></param>
        public TagNamePropertyAdapter(IVarLinePrinting varLinePrinting)
            : base(varLinePrinting)
        {
        }

        /// <summary>Get the AttributeId.</summary>
        protected override string AttributeId
        {
            get { return "TagName"; }
        }

		/// <summary>
        /// Gets the property value.
		/// </summary>
		/// <value>The property value.</value>
		protected override object PropertyValue
		{
			get { return VarLinePrinting.Address.Symbol; }
		}
		
		#region validation

		/// <summary>
        /// Re-validates the current value.
		/// </summary>
		/// <returns>
        /// Returns the value of attribute state for the variable line printing.
		/// </returns>
		protected override long ReValidateCurrentValue()
		{
			// Starts at the default state; an empty symbol, or a symbol that passes both checks,
			// leaves the state at this default with no error text.
			long tagNameState = VatAttributeStates.TagName.Default;
			IVarAddressPrinting address = VarLinePrinting.Address;
            ErrorState errorState = ErrorState.None;
            string errorDescription = string.Empty;
			// An empty or null symbol is not an error. The syntax check runs before the data type
			// check, so a syntax error hides any type problem.
			if (string.IsNullOrEmpty(address.Symbol))
			{
				errorState = ErrorState.None;
				errorDescription = string.Empty;
			}
			else if (VatValidator.IsSyntaxErrorOperand(address.Symbol, address.Operand))
			{
				//the validation states a syntax error, this is shown as red tooltip error
				errorState = ErrorState.Error;
				// Force and watch tables point to different help keys for the same syntax error.
				if(VarLinePrinting.Table.IsForceTable)
				{
					errorDescription = "oh-hlp:CTForce/234"; //KeyWord String for "Syntax error".
				}
				else
				{
					errorDescription = "oh-hlp:CTVAT/27"; //KeyWord String for "Syntax error".
				}
				tagNameState = VatAttributeStates.TagName.SyntaxError;
			}
			else if (VatValidator.IsDataTypeErrorOperand(address.Operand))
			{
				//the validation states a data type error, this is shown as red tooltip error
				errorState = ErrorState.Error;
                // An instance DB member with no memory gets a localized tooltip text instead of a
                // help key, and its own state.
                if (((VarLinePrinting != null) && (VarLinePrinting.Address != null)) &&
                    (VarLinePrinting.Address.IsMemberWithoutMemoryInDB()))
                {
                    errorDescription = (string)VatService.GetMultiLanguageString("Tooltip.UnsupportedIDBOperandCannotBeMonitoredOrModified", "Siemens.Welrator.Lang.VATViewer.dll", "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
                    tagNameState = VatAttributeStates.TagName.StructOperandOfIDBInOutSectionCannotBeMonitoredOrModified;
                }
                else
                {
                    if (VarLinePrinting.Table.IsForceTable)
                    {
                        errorDescription = "oh-hlp:CTForce/237";   //KeyWord String for "Operand type not allowed".
                    }
                    else
                    {
                        errorDescription = "oh-hlp:CTVAT/30";  //KeyWord String for "Operand type not allowed".
                    }
				    tagNameState = VatAttributeStates.TagName.DataTypeMismatch;
                }
			}
			// Sets the backing fields through the public setters. The getters call this method
			// again, so reading them from here would recurse without end.
			ErrorState = errorState;
			ErrorDescription = errorDescription;
			return tagNameState;
		}
		#endregion
	}
}
