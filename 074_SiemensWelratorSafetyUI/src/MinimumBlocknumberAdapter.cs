/*
 * Adapter for the minimum end of a safety block range: it uses the range's minimum command id,
 * reports the range's lower bound as its value and checks entered numbers against the upper bound.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.UI
{
    internal class MinimumBlocknumberAdapter : BaseBlockNumberAdapter
    {
        public MinimumBlocknumberAdapter(Control control, INumberAdapterInfo numberAdapterInfo) : base(control, numberAdapterInfo)
        {
        }

        protected override string CommandId => NumberAdapterInfo.MinimumTiaCommandId;

        protected override int ReturnValue()
        {
            return NumberAdapterInfo.SafetyBlockRange.LowerBound;
        }

        /// <summary>
        /// True only when the entered number exceeds the upper bound; for example, with an upper
        /// bound of 500, 501 gives true and 500 gives false.
        /// </summary>
        protected override bool ValidateValueCore(int uiValue) => uiValue > NumberAdapterInfo.SafetyBlockRange.UpperBound;
    }
}
