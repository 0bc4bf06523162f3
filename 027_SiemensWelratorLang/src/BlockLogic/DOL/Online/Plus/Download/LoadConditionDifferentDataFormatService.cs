/*
 * Decides, from an offline and an online version, whether a download needs a complete-download
 * condition, a warning condition or no action, and builds the two version strings used in the user
 * message. CheckConditionStatus rejects null versions and cuts both down to at most three
 * components. It then builds the display arguments and runs the version checks in a fixed order,
 * where the first check that matches decides the result.
 */
using System;
using VersionConverter = Siemens.Automation.DomainServices.VersionConverter;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class LoadConditionDifferentDataFormatService
    {
        public static DataFormatConditionStatus CheckConditionStatus(Version offlineVersion, Version onlineVersion, out string[] arguments)
        {
            if (offlineVersion == null)
            {
                throw new ArgumentNullException(nameof(offlineVersion));
            }

            if (onlineVersion == null)
            {
                throw new ArgumentNullException(nameof(onlineVersion));
            }

            offlineVersion = NormalizeVersion(offlineVersion);
            onlineVersion = NormalizeVersion(onlineVersion); 
            arguments = GetVersionStringArguments(offlineVersion, onlineVersion);
            return CheckVersionsForConditionNeed(offlineVersion, onlineVersion);
        }

        /// <summary>
        /// Order matters here. An online major of 0 wins over everything. Online majors 1 to 13
        /// force a complete download whatever the offline version is. After that, an older offline
        /// version forces a complete download and a newer one only warns. For example, offline
        /// 18.0.0 against online 17.0.0 gives SetWarningCondition, and the swapped pair gives
        /// SetCompleteDownloadCondition.
        /// </summary>
        private static DataFormatConditionStatus CheckVersionsForConditionNeed(Version offlineVersion, Version onlineVersion)
        {
            if (IsDownloadedToResetedOnlinePlc(onlineVersion))
            {
                return DataFormatConditionStatus.NoAction;
            }

            if (IsIncompatibleVersion(onlineVersion))
            {
                return DataFormatConditionStatus.SetCompleteDownloadCondition;
            }

            if (IsDowngradeDownload(offlineVersion, onlineVersion))
            {
                return DataFormatConditionStatus.SetCompleteDownloadCondition;
            }

            if (IsUpgradeDownload(offlineVersion, onlineVersion))
            {
                return DataFormatConditionStatus.SetWarningCondition;
            }

            return DataFormatConditionStatus.NoAction;
        }

        private static bool IsDownloadedToResetedOnlinePlc(Version onlineVersion)
        {
            if (onlineVersion == null)
            {
                throw new ArgumentNullException(nameof(onlineVersion));
            }
            // A Major of 0 is taken to mean the online PLC carries no data-format version.
            return (onlineVersion.Major == 0);
        }

        private static bool IsIncompatibleVersion(Version onlineVersion)
        {
            // Both bounds are inclusive on 13 and exclusive on 0, so 13.9.9 is incompatible while
            // 0.x and 14.0 are not.
            return ((onlineVersion.Major <= 13) && (onlineVersion.Major > 0));
        }

        private static bool IsDowngradeDownload(Version offlineVersion, Version onlineVersion)
        {
            return (offlineVersion < onlineVersion);
        }

        private static bool IsUpgradeDownload(Version offlineVersion, Version onlineVersion)
        {
            return (offlineVersion > onlineVersion);
        }

        private static Version NormalizeVersion(Version version)
        {
            // nullable objects should have a null-check
            if (version == null)
            {
                // A null version becomes 0.0, which the major-0 check maps to NoAction.
                return new Version();
            }
            // Build is -1 when the version was created with only two components, so that shape is
            // kept instead of padding it with a zero Build.
            if (version.Build >= 0)
            {
                return new Version(version.Major, version.Minor, version.Build);
            }
            return new Version(version.Major, version.Minor);
        }

        private static string[] GetVersionStringArguments(Version offlineVersion, Version onlineVersion)
        {
            // Message placeholders depend on this order: index 0 is the online version and index 1
            // the offline one.
            string[] arguments = new[]
            {
                onlineVersion != null ? VersionConverter.ConvertToFullVersionString(onlineVersion) : string.Empty,
                offlineVersion != null ? VersionConverter.ConvertToFullVersionString(offlineVersion) : string.Empty,
            };
            return arguments;
        }
    }
}
