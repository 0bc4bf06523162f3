/*
 * Sets a station's update time from the greatest selected PIP its strategy finds and reports every
 * change to an optional logger. A station is left alone when its mode is not Automatic and it
 * lacks CIR support. Otherwise its mode is switched to Manual before the new time is chosen: PIPs
 * 1 to 9 take their value from the lookup table, -1 gives 128 and any other PIP gives 32. Returns
 * true when a time was written.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Base;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal class UpdateTimeOptimizer
    {
        private ILogger m_Logger;

        public UpdateTimeOptimizer SetLogger(ILogger logger)
        {
            m_Logger = logger;
            // Returning the optimizer lets the logger be set in the same expression that creates
            // it.
            return this;
        }

        public bool Optimize(IStation station)
        {
            if (station == null) throw new ArgumentNullException("station");

            // Example: a Manual station without CIR support returns false here, while a Manual
            // station with CIR support goes on.
            if (station.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.Automatic && (station.IsCirSupported == false))
                return false;

            if (station.UpdateTimeMode != AttributeValues.PnUpdateTimeMode.Manual)
                station.UpdateTimeMode = AttributeValues.PnUpdateTimeMode.Manual;

            var greatestPip = station.FindGreatestSelectedPip();
            if (m_OptimalUpdateTimesByPip.TryGetValue(greatestPip, out float updateTime))
            {
                // Without CIR support the table value is applied only when it is strictly smaller
                // than the current time. For example, a current 64 with PIP 5 becomes 32, while a
                // current 32 with PIP 2 (256) returns false. With CIR support the table value is
                // always written.
                if (station.IsCirSupported == false && station.UpdateTime <= updateTime)
                    return false;
                station.UpdateTime = updateTime;
                // Logging happens only when a logger was set.
                m_Logger?.LogInfo(station.Name, station.Number, updateTime);
            }
            else if (greatestPip == -1)
            {
                // Reached when the strategy reports -1 as the greatest PIP.
                const float defaultWithoutPip = 128;
                station.UpdateTime = defaultWithoutPip;
                m_Logger?.LogInfo(station.Name, station.Number, defaultWithoutPip);
            }
            else
            {
                // Any PIP outside the table other than -1, for example 0 or 10, lands here.
                const float defaultWithPip = 32;
                station.UpdateTime = defaultWithPip;
                m_Logger?.LogInfo(station.Name, station.Number, defaultWithPip);
            }

            return true;
        }

        /// <summary>
        /// Keys are the PIP values 1 to 9, in groups of three that share one update time.
        /// </summary>
        private static readonly Dictionary<int, float> m_OptimalUpdateTimesByPip = new Dictionary<int, float>
            {
                {1, 256f},
                {2, 256f},
                {3, 256f},
                {4, 32f},
                {5, 32f},
                {6, 32f},
                {7, 4f},
                {8, 4f},
                {9, 4f}
            };
    }
}
