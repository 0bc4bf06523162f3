/*
 * Shows the maximum takeover time scaled by a factor of 100, like the IePbLink variant.
 */
using Siemens.Automation.ObjectFrame;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal class SysRedMtotPropertyAdapter : SysRedRdhtMtotPropertyAdapterBase
    {
        private const int s_MtotFactor = 100;

        public SysRedMtotPropertyAdapter(ICoreObject interfaceSubmodule)
            : base(interfaceSubmodule, "PnIoMaximumTakeoverTime") { }

        public override object PropertyValue
        {
            get
            {
                // Numeric text from the base is multiplied by 100, so 12 becomes "1200"; text that
                // does not parse is passed through unchanged.
                var resultValue = base.PropertyValue;

                if (int.TryParse(resultValue.ToString(), out var mtot))
                {
                    resultValue = (mtot * s_MtotFactor).ToString(CultureInfo.InvariantCulture);
                }

                return resultValue;
            }
        }
    }
}
