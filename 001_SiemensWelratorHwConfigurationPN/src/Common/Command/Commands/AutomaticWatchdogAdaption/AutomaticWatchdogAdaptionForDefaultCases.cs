/*
 * Default strategy for checking and correcting an IO device's watchdog factor. Adapt computes a
 * required factor as 200 divided by the update time. It writes a rounded-up minimum through the
 * base class setter only when the current factor is below that value or below 3. Adapted records
 * whether such a write succeeded.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Roles;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    internal class AutomaticWatchdogAdaptionForDefaultCases : AutomaticWatchdogAdaptionBase, IAutomaticWatchdogAdaption
    {
        #region Implementation of IAutomaticWatchdogAdaption

        /// <inheritdoc />
        public bool Adapted { get; set; }

        /// <inheritdoc />
        public bool Adapt(ICoreObject ioDevice, IWatchdogFactorConsistencyRoleExtended watchdogFactorRole)
        {
            if (ioDevice == null)
            {
                throw new ArgumentNullException("ioDevice");
            }

            if (watchdogFactorRole == null)
            {
                throw new ArgumentNullException("watchdogFactorRole");
            }

            // Starts true, so an already valid factor reports success without touching the model,
            // and Adapted stays false in that case.
            bool adapted = true;
            double calculatedWatchdogFactor;
            var isValid = IsWatchdogFactorValid(watchdogFactorRole, out calculatedWatchdogFactor);
            if (!isValid)
            {
                var minimumWatchdogFactor = CalculateMinimumWatchdogFactor(calculatedWatchdogFactor);
                adapted = SetPnIoWatchdogFactor(ioDevice.GetConfigObject(), minimumWatchdogFactor);
                Adapted = adapted;
            }

            return adapted;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rounds the required factor up to a whole number with a floor of 3: 12.5 becomes 13, 2.2
        /// becomes 3, and positive infinity becomes 3.
        /// </summary>
        private long CalculateMinimumWatchdogFactor(double calculatedWatchdogFactor)
        {
            if (Double.IsInfinity(calculatedWatchdogFactor) || calculatedWatchdogFactor < 3)
            {
                return 3;
            }

            return Convert.ToInt64(Math.Ceiling(calculatedWatchdogFactor));
        }

        /// <summary>
        /// Determines the current validity of the watchdog factor
        /// </summary>
        /// <param name="watchdogFactorRole"></param>
        /// <param name="calculatedWatchdogFactor"></param>
        /// <returns><value>true</value> - WatchdogFactor is valid; <value>false</value> - WatchdogFactor is invalid</returns>
        private bool IsWatchdogFactorValid(IWatchdogFactorConsistencyRole watchdogFactorRole, out double calculatedWatchdogFactor)
        {
            // Example: an update time of 16 gives 12.5, so a factor of 12 is invalid and 13 is
            // written. An update time of 0 gives positive infinity, which no factor reaches, so 3
            // is written.
            calculatedWatchdogFactor = 200f / watchdogFactorRole.UpdateTime;
            // A factor counts as valid only when it covers the calculated minimum and is also at
            // least 3.
            return watchdogFactorRole.WatchdogFactor >= calculatedWatchdogFactor && watchdogFactorRole.WatchdogFactor >= 3;
        }

        #endregion
    }
}
