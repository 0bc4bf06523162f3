using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Notify identifier manager instead of just waiting and requesting identifier info faulty.
    /// </summary>
    public static class FeatureIdentManager
    {
        /// <summary>
        /// Determines whether the notification based TagService-and-IdentManager connection should be used;
        /// Bug 33238 - Tag Service communication: Conset TagService toward IdentManager
        /// </summary>
        public static bool IsUseTagServiceNotificationsEnabled()
        {
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;
            // Without a feature set the notification-based connection is off.
            return featureSet.IsEnabled("Welrator-Lang-IdentManager-Use-TagService-Notifications");
        }
    }
}
