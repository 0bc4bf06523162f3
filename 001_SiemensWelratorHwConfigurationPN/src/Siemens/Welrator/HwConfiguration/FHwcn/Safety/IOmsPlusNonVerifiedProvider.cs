namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public interface IOmsPlusNonVerifiedProvider
    {
        /// <summary>
        /// The handle that keeps the target (a lifelist target) in the non-verified state until it is disposed.
        /// </summary>
        System.IDisposable GetOrCreateNonVerifiedProvider(Siemens.Automation.ObjectFrame.ICoreObject target);

        /// <summary>
        /// Whether a handle of the target is held.
        /// </summary>
        bool IsNonVerifiedActive(Siemens.Automation.ObjectFrame.ICoreObject target);
    }
}
