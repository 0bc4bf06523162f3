namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>An address (range) of a failsafe module.</summary>
    public interface IFailsafeInternalAddressObject
    {
        /// <summary>The (logical) start address.</summary>
        int StartAddress { get; }
    }
}
