using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Calls for each CPU are meant as pairs: every Suspend should be followed by a Resume.
    /// </summary>
    public interface IFailsafeAccessControlProviderService
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Suspends the notifications.
        /// </summary>
        void SuspendNotifications(IFCpu cpu);

        /// <summary>
        ///     Resumes the notifications.
        /// </summary>
        void ResumeNotifications(IFCpu cpu);

        #endregion
    }
}
