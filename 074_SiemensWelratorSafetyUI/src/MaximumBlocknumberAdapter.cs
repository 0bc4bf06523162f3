/*
 * Adapter for the maximum end of a safety block range: it uses the range's maximum command id,
 * reports the range's upper bound as its value and checks entered numbers against the lower bound.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.UI
{
    internal class MaximumBlocknumberAdapter : BaseBlockNumberAdapter
    {
        public MaximumBlocknumberAdapter(System.Windows.Forms.Control control, INumberAdapterInfo numberAdapterInfo) : base(control, numberAdapterInfo)
        {
        }

        protected override string CommandId => NumberAdapterInfo.MaximumTiaCommandId;

        protected override int ReturnValue()
        {
            return NumberAdapterInfo.SafetyBlockRange.UpperBound;
        }

        /// <summary>
        /// True only when the entered number is below the lower bound; for example, with a lower
        /// bound of 100, 99 gives true and 100 gives false.
        /// </summary>
        protected override bool ValidateValueCore(int uiValue) => uiValue < NumberAdapterInfo.SafetyBlockRange.LowerBound;

    }
}
