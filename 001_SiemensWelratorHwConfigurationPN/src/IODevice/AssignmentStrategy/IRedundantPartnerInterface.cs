namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    /// <summary>
    /// Abstract an interface.
    /// </summary>
    internal interface IRedundantPartnerInterface
    {
        /// <summary>
        /// Indicator if the interface is the leading interface of a pair.
        /// </summary>
        /// <returns>True == is the leading interface of pair.</returns>
        bool IsLeadingRedundantPartner { get; }
        
        /// <summary>
        /// returns the redundant pair interface of the interface.
        /// </summary>
        /// <returns>pair interface.</returns>
        IR1IoDeviceInterface Partner { get; }
    }
}
