/*
 * Finds the greatest process image partition number among the non-system addresses of a station's
 * modules, stopping early at the first value of 7 or more. Returns -1 when no address is found at
 * all.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.GreatestSelectedPipFinders
{
    internal class GeneralStrategy : IGreatestSelectedPipFinderStrategy
    {
        private readonly INavigator m_Navigator;

        public GeneralStrategy(INavigator navigator)
        {
            m_Navigator = navigator ?? throw new ArgumentNullException(nameof(navigator));
        }

        public int FindGreatestPip(ICoreObject station)
        {
            if (station == null)
            {
                throw new ArgumentNullException(nameof(station));
            }

            int greatestPip = -1;

            foreach (ICoreObject module in m_Navigator.GetModules(station))
            {
                foreach (Automation.Basics.DataBinding.IPropertyContainer address in m_Navigator.GetAddressContainers(module))
                {
                    // Values outside 1 to 9 still count as 0, so a station that has any address
                    // returns at least 0.
                    int pip = address.GetProcessImagePartNumber(0);
                    if (!IsInRangeOfInterest(pip))
                    {
                        greatestPip = Math.Max(greatestPip, 0);
                        continue;
                    }
                    // An in-range value of 7, 8 or 9 is returned at once; for pips 3, 8, 5 the
                    // result is 8, and the 5 is never read.
                    if (pip >= 7)
                    {
                        return pip;
                    }

                    greatestPip = Math.Max(greatestPip, pip);
                }
            }

            return greatestPip;
        }
        private bool IsInRangeOfInterest(int pip)
        {
            return 1 <= pip && pip <= 9;
        }
    }
}
