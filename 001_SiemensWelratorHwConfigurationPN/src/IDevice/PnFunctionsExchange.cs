namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>The PROFINET functions an exchange item's type brings (its type attribute "PnFunctions").</summary>
    internal enum PnFunctionsExchange
    {
        /// <summary>The type brings the I-device functions.</summary>
        IDevice = 1
    }
}
