namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Isochron;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

    /// <summary>
    /// Implements the generic method GetAppCycleTime.
    /// </summary>
    internal class GetAppCycleTimeGM : IIecplGenericMethod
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

            // A null ioSystem does nothing and leaves ReturnValue as the caller set it.
            ioSystem?.GetAppCycleTime(methodData);
        }
    }
}
