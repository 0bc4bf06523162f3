namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>The DLC that loads the failsafe utilities of the hardware configuration and hands them out.</summary>
    public interface IFailsafeUtilityLoaderDlc
    {
        IFUtilizer Utilizer { get; }
    }
}
