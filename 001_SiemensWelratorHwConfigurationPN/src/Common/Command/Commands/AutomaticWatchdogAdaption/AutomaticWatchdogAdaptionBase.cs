namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// Shared writer that both adaption strategies use to store the new factor.
    /// </summary>
    internal class AutomaticWatchdogAdaptionBase
    {
        #region Methods

        /// <summary>
        /// Sets the PN IO-watchdog factor
        /// </summary>
        /// <param name="ioDevice"></param>
        /// <param name="minimumWatchdogFactor"></param>
        /// <returns>
        /// <value>true</value> - PN IO-watchdog factor was set;
        /// <value>false</value> - PN IO-watchdog factor was not set
        /// </returns>
        public bool SetPnIoWatchdogFactor(IConfigObject ioDevice, long minimumWatchdogFactor)
        {
            if (ioDevice == null)
            {
                throw new System.ArgumentNullException("ioDevice");
            }

            var attributeSetResult = ioDevice.ConfigObject.AttributeAccess.SetAnyAttribute("PnIoWatchdogFactor", minimumWatchdogFactor);
            // Success is taken only from the result of the attribute set; nothing is read back to
            // confirm the value.
            return attributeSetResult.IsOkay;
        }

        #endregion
    }
}
