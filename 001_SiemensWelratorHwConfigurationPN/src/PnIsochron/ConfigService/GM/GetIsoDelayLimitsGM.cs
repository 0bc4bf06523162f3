/*
 * Reads the isochronous minimum and maximum delay times from the io system and writes them into
 * the method data arguments.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Isochron;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

    /// <summary>
    /// Implements the generic method GetIsoMin/MaxDelayTime.
    /// </summary>
    internal class GetIsoDelayLimitsGM : IIecplGenericMethod
    {
        /// <summary>
        /// Executes the specifc generic method.
        /// </summary>
        /// <param name="ioSystem">The ioSystem providing the data.</param>
        /// <param name="methodData">The method data.</param>
        public void Execute(IIsoIOSystem ioSystem, IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            // With these zero defaults, both keys are written even when no io system is passed.
            uint minDelay = 0;
            uint maxDelay = 0;

            if(ioSystem != null)
            {
                minDelay = ioSystem.GetIsoMinDelayTime();
                maxDelay = ioSystem.GetIsoMaxDelayTime();
                // Success depends only on having an io system. Delay values of 0 still count as
                // success.
                methodData.ReturnValue = true;
            }

            methodData.Arguments["MinDelayTime"] = minDelay;
            methodData.Arguments["MaxDelayTime"] = maxDelay;
        }
    }
}
