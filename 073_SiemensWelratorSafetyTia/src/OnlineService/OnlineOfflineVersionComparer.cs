/*
 * Decides whether the safety ES version read from the PLC is compatible with the offline one. It
 * is compatible when the online major and minor are both 0, which is treated as an empty PLC
 * whatever the offline version is. It is also compatible when the majors match and the online
 * minor is not higher than the offline minor. Build and revision are ignored. For example, online
 * 2.1 against offline 2.3 is true, 2.4 against 2.3 is false, 3.0 against 2.9 is false, and 0.0.5
 * against anything is true.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    internal static class OnlineOfflineVersionComparer
    {
        public static bool IsSafetyEsVersionRemoteCompatibleToCurrentTIA(Version onlineSafetyEsVersion, Version offlineSafetyEsVersion)
        {
            if (onlineSafetyEsVersion == null)
                throw new ArgumentNullException("onlineSafetyEsVersion");
            if (offlineSafetyEsVersion == null)
                throw new ArgumentNullException("offlineSafetyEsVersion");

            return IsPlcEmpty(onlineSafetyEsVersion) || (IsMajorVersionEqual(onlineSafetyEsVersion, offlineSafetyEsVersion) && IsOnlineMinorVersionEqualOrLower(onlineSafetyEsVersion, offlineSafetyEsVersion));
        }

        private static bool IsMajorVersionEqual(Version onlineSafetyEsVersion, Version offlineSafetyEsVersion)
        {
            return onlineSafetyEsVersion.Major == offlineSafetyEsVersion.Major;
        }

        private static bool IsPlcEmpty(Version onlineSafetyEsVersion)
        {
            return (onlineSafetyEsVersion.Major == 0 && onlineSafetyEsVersion.Minor == 0);
        }

        private static bool IsOnlineMinorVersionEqualOrLower(Version onlineSafetyEsVersion, Version offlineSafetyEsVersion)
        {
            return onlineSafetyEsVersion.Minor <= offlineSafetyEsVersion.Minor;
        }
    }
}
