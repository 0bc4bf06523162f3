/*
 * Shows the IePbLink maximum takeover time scaled by a factor of 100.
 */
using Siemens.Automation.ObjectFrame;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal class SysRedIePbLinkMtotPropertyAdapter : SysRedIePbLinkRdhtMtotPropertyAdapterBase
    {
        private const int s_MtotFactor = 100;

        public SysRedIePbLinkMtotPropertyAdapter(ICoreObject interfaceSubmodule, int? stationNumber)
            : base(interfaceSubmodule, "PnMaximumTakeOverTimeIePbLink", stationNumber) { }

        public override object PropertyValue
        {
            get
            {
                // The base returns either a positive integer string or the not-applicable text,
                // and only numeric text parses. Example: a stored 35 becomes "3500", while the
                // not-applicable text is returned unchanged.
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
