namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>
    /// The failsafe utilities of the hardware configuration, as the failsafe utility loader hands them out.
    /// </summary>
    public interface IFUtilizer
    {
        /// <summary>The CRC computations of failsafe modules.</summary>
        IFCrcUtility Crc { get; }
    }
}
