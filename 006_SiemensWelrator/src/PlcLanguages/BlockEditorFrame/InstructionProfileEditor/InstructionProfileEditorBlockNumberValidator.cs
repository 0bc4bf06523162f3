/*
 * Accepts an int as it is; any other value is parsed from its string form as an integer in the
 * given culture, or the current culture when none is given. The result must then lie within the
 * inclusive block number range. A failure marks errorInfo as Error, while success leaves errorInfo
 * unchanged.
 */
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Lets a block number of an instruction element through only when it is a whole number from
    /// <see cref="InstructionProfileEditorBrowsable.s_MinimumBlockNumber"/> to <see cref="InstructionProfileEditorBrowsable.s_MaximumBlockNumber"/>.
    /// </summary>
    internal class InstructionProfileEditorBlockNumberValidator : IPropertyValidateValue
    {
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            int blockNumber = 0;
            bool valid = true;
            if (inputValue is int number)
            {
                blockNumber = number;
            }
            else
            {
                // A null input gives a null string, which TryParse rejects. "12" parses to 12, but
                // "1.5" fails because NumberStyles.Integer allows no decimal point.
                valid = int.TryParse(inputValue?.ToString(), NumberStyles.Integer, cultureInfo ?? CultureInfo.CurrentCulture, out blockNumber);
            }
            // Both bounds are inclusive, so exactly the minimum and the maximum are valid.
            valid = valid && blockNumber >= InstructionProfileEditorBrowsable.s_MinimumBlockNumber
                          && blockNumber <= InstructionProfileEditorBrowsable.s_MaximumBlockNumber;
            if (!valid && errorInfo != null)
            {
                errorInfo.ErrorState = ErrorState.Error;
            }
            return valid;
        }
    }
}
