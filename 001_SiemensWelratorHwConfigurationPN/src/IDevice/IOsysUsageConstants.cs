namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>The bits of the use of an interface's IO system ("GetIOsysUsage").</summary>
    internal enum IOsysUsageConstants
    {
        /// <summary>The interface has IO devices of its own.</summary>
        IODevice = 2
    }
}
