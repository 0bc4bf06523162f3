/*
 * Strategy used when the role reports a redundant plus master. The validity check derives a
 * minimum factor from the update time, stores it on the role as MinimumWatchdogFactor, and
 * compares the current factor against it and against 3. Adapt then reads that stored minimum, so
 * the check must run before the value is used.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Roles;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    internal class AutomaticWatchdogAdaptionForPlusCpuRedundant : AutomaticWatchdogAdaptionBase, IAutomaticWatchdogAdaption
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

            // True by default, so a valid factor leaves both the model and Adapted unchanged.
            bool adapted = true;
            var isValid = IsWatchdogFactorValid(watchdogFactorRole);
            if (!isValid)
            {
                var watchdogFactor = CheckWatchdogFactorRange(watchdogFactorRole.MinimumWatchdogFactor);
                adapted = SetPnIoWatchdogFactor(ioDevice.GetConfigObject(), watchdogFactor);
                Adapted = adapted;
            }

            return adapted;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The value passed from Adapt has already been rounded up by Math.Ceiling, so
        /// Convert.ToInt64 keeps it as is; values below 3 are raised to 3.
        /// </summary>
        private long CheckWatchdogFactorRange(double watchdogFactor)
        {
            if (watchdogFactor < 3)
            {
                return 3;
            }

            return Convert.ToInt64(watchdogFactor);
        }

        /// <summary>
        /// Determines the current validity of the watchdog factor
        /// </summary>
        /// <param name="watchdogFactorRole"></param>
        /// <returns><value>true</value> - WatchdogFactor is valid; <value>false</value> - WatchdogFactor is invalid</returns>
        private bool IsWatchdogFactorValid(IWatchdogFactorConsistencyRole watchdogFactorRole)
        {
            // The decimal constructor with value 11 and scale 1 gives 1.1, and the quotient is
            // truncated to int before the multiplication. Example: an update time of 16 gives
            // 12.5, truncated to 12; then 1.1 × 12 + 1 = 14.2, rounded up to 15.
            decimal calculatedWatchdogFactor = new decimal(11, 0, 0, false, 1)
                                               * (int)(200f / watchdogFactorRole.UpdateTime)
                                               + 1;
            watchdogFactorRole.MinimumWatchdogFactor = (double) Math.Ceiling(calculatedWatchdogFactor);
            return watchdogFactorRole.WatchdogFactor >= watchdogFactorRole.MinimumWatchdogFactor && watchdogFactorRole.WatchdogFactor >= 3;
        }

        #endregion
    }
}
