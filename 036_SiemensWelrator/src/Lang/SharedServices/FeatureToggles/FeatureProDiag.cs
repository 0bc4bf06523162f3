using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to feature toggles for ProDiag functionality
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureProDiag
    {
        /// <summary>
        /// Use TagServiceNotification
        /// </summary>
        public const string CFeatureToggleUseTagServiceNotification = "Simatic-Lang-ProDiag-Use-TagService-Notifications";

        /// <summary>
        /// Named Instance Supervisions using NameOf Standard
        /// </summary>
        public const string CFeatureToggleNameOfSupervision = "Simatic-Lang-ProDiag-NameOfSupervision";

        /// <summary>
        /// Provides your whether the feature "user Label" and "name of sv" are toggle
        /// </summary>
        public const string CFeatureToggleUserLabelAndNameOfSv = "Simatic-Lang-ProDiag-UserLabels";

        /// <summary>
        /// Instance Supervisions recreation
        /// </summary>
        public const string CFeatureToggleInstSupervisionRecreation = "Simatic-Lang-ProDiag-UserLabels-InstSupervisionRecreation";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsUseTagServiceNotificationEnabled()
        {
            // Each query reads FeatureSet.Current again, so a change to the feature set shows on
            // the next call.
            var features = FeatureSet.Current;

            if (features == null)
            {
                // No feature set means the tag service notifications stay off.
                return false;
            }

            return features.IsEnabled(CFeatureToggleUseTagServiceNotification);
        }

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsNameOfSupervisionEnabled()
        {
            // This toggle is the base that the user label toggle depends on.
            var features = FeatureSet.Current;

            if (features == null)
            {
                return false;
            }

            return features.IsEnabled(CFeatureToggleNameOfSupervision);
        }

        /// <summary>
        /// Provides your "user Label and nameOfSv" feature toggle are "On" or "Off"
        /// </summary>
        /// <returns>true if [user label and nameof] is enabled; otherwise, <c>false</c></returns>
        public static bool IsUserLabelAndNameOfSvEnabled()
        {
            // A missing feature set returns false before the pairing check, so that case never
            // throws.
            var features = FeatureSet.Current;

            if (features == null)
            {
                return false;
            }

            // Both flags are read before any decision so the dependency between them can be
            // checked.
            var nameOfSv = features.IsEnabled(CFeatureToggleNameOfSupervision);
            var userLabel = features.IsEnabled(CFeatureToggleUserLabelAndNameOfSv);

            // An enabled user label toggle with name-of-supervision off is an invalid
            // configuration and throws instead of quietly returning false.
            if (userLabel && !nameOfSv)
            {
                throw new InvalidOperationException(
                    $@"FeatureToggle [{CFeatureToggleUserLabelAndNameOfSv}] can not be enabled while FeatureToggle [{CFeatureToggleNameOfSupervision}] is disabled.");
            }

            // This is true only when both are on, so the name-of-supervision flag alone still
            // gives false.
            return nameOfSv && userLabel;
        }

        /// <summary>
        /// InstSupervisions re-creation feature
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is inst supervision recreation enabled]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// FeatureToggle [{CFeatureToggleInstSupervisionRecreation}] can not be enabled while FeatureToggle [{CFeatureToggleUserLabelAndNameOfSv}] is disabled.
        /// </exception>
        public static bool IsInstSupervisionRecreationEnabled()
        {
            // Without a feature set the answer is false, and the dependent checks below are never
            // run.
            var features = FeatureSet.Current;

            if (features == null)
            {
                return false;
            }

            // This call can itself throw for an invalid user label configuration before the
            // recreation flag is looked at.
            var isUserLabelEnabled = IsUserLabelAndNameOfSvEnabled();
            var isInstSupervisionRecreationEnabled = features.IsEnabled(CFeatureToggleInstSupervisionRecreation);

            // Recreation depends on user labels, which depend on name-of-supervision, so the three
            // toggles form a chain that must be enabled from the bottom up.
            if (isInstSupervisionRecreationEnabled && !isUserLabelEnabled)
            {
                throw new InvalidOperationException(
                    $@"FeatureToggle [{CFeatureToggleInstSupervisionRecreation}] can not be enabled while FeatureToggle [{CFeatureToggleUserLabelAndNameOfSv}] is disabled.");
            }

            // Here recreation being on already implies its preconditions hold, so the flag is
            // returned as is.
            return isInstSupervisionRecreationEnabled;
        }
    }
}
