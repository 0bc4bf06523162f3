/*
 * Finds the greatest process image partition number over all PROFIBUS stations assigned to an
 * IE/PB link by applying the base strategy to each station. Returns -1 when no stations are
 * assigned.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.GreatestSelectedPipFinders
{
    internal class IepbLinkStrategy : IGreatestSelectedPipFinderStrategy
    {
        private readonly IGreatestSelectedPipFinderStrategy m_BaseStrategy;
        private readonly INavigator m_Navigator;

        public IepbLinkStrategy(IGreatestSelectedPipFinderStrategy baseStrategy, INavigator navigator)
        {
            m_BaseStrategy = baseStrategy ?? throw new ArgumentNullException(nameof(baseStrategy));
            m_Navigator = navigator ?? throw new ArgumentNullException(nameof(navigator)); ;
        }

        public int FindGreatestPip(ICoreObject iepbLink)
        {
            // With the Navigator implementation, a null link throws ArgumentNullException.
            var pbStations = m_Navigator.GetAssignedPBStations(iepbLink);
            int greatestPip = -1;

            foreach (ICoreObject pbStation in pbStations)
            {
                int pip = m_BaseStrategy.FindGreatestPip(pbStation);
                // A station result of 7 or more ends the search at once; otherwise, station
                // results of 2 and 0 give 2.
                if (pip >= 7)
                {
                    return pip;
                }

                greatestPip = Math.Max(greatestPip, pip);
            }

            return greatestPip;
        }      
    }
}
