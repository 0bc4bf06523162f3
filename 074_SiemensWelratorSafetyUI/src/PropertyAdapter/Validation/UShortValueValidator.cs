/*
 * Accepts an integer only if it lies from 1 to 65535, reporting the result only through the return
 * value; 0, -1 and 65536 all fail.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.Validation
{
    using Siemens.Automation.Basics.DataBinding;

    internal class UShortValueValidator : PropertyValidateValueBase<int>
    {
        protected override bool OnValidateValue(int inputValue, IErrorInfo errorInfo)
        {
            ushort value;
            return ushort.TryParse(inputValue.ToString(), out value)
                   && value > 0;
        }
    }
}
