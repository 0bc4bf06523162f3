using System;
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Class provides functions to decide if a download is an upgrade download. If it is then whats kind of upgrade download it is.
    /// </summary>
    internal class UpgradeDownloadSelector
    {
        private readonly Version m_OfflineVersion;
        private readonly Version m_OnlineVersion;

        /// <summary>
        /// Constructor is dependent on version objects.
        /// </summary>
        /// <param name="offlineVersion"></param>
        /// <param name="onlineVersion"></param>
        public UpgradeDownloadSelector(Version offlineVersion, Version onlineVersion)
        {
            m_OfflineVersion = offlineVersion ?? throw new ArgumentNullException("offlineVersion");
            m_OnlineVersion = onlineVersion ?? throw new ArgumentNullException("onlineVersion"); 
        }

        /// <summary>
        /// Finds the upgradetype that shouble be downloaded.
        /// </summary>
        /// <returns></returns>
        public DownloadType GetDownloadType()
        {
            // 15.1 offline on a 15.0 online is checked first, because its service pack normalized
            // comparison would otherwise yield a delta upgrade; this pair is always a complete
            // upgrade download.
            if (IsDownloadFromV15_1OnV15Online())
            {
                return DownloadType.CompleteUpgradeDownload;
            }

            // Equal or older offline versions, compared at service pack precision, are never an
            // upgrade, so the major and delta checks run only for a newer offline version.
            if (!IsUpgradeDownload())
            {
                return DownloadType.NoUpgradeDownload;
            }

            // A newer major version wins over a delta, so this check has to stay ahead of the
            // delta check.
            if (IsCompleteUpgradeDownload())
            {
                return DownloadType.CompleteUpgradeDownload;
            }

            // The delta check is the same test as the upgrade check, so once an upgrade is
            // confirmed this branch is always taken and the throw below is not reached.
            if (IsDeltaUpgradeDownload())
            {
                return DownloadType.DeltaUpgradeDownload;
            }

            throw new InvalidOperationException("DownloadType can't be determined for this upagrade download.");
        }

        /// <summary>
        /// Decides if the download is any kind of upgrade download.
        /// Is only dependent on version objects for the decission.
        /// </summary>
        /// <returns></returns>
        private bool IsUpgradeDownload()
        {
            return NormalizeVersionToServicePackPrecision(m_OfflineVersion) > NormalizeVersionToServicePackPrecision(m_OnlineVersion);
        }

        /// <summary>
        /// Decides if the download is a delta upgrade download.
        /// Is only dependent on version objects for the decission.
        /// </summary>
        /// <returns></returns>
        private bool IsDeltaUpgradeDownload()
        {
            return IsUpgradeDownload(); // because we can't enlarge the runtime upgrade compatibility in CP related code anymore.
        }

        /// <summary>
        /// Decides if the download is a complete upgrade download.
        /// Is only dependent on version objects for the decission.
        /// </summary>
        /// <returns></returns>
        private bool IsCompleteUpgradeDownload()
        {
            return NormalizeVersionToMajorVersionPrecision(m_OfflineVersion) > NormalizeVersionToMajorVersionPrecision(m_OnlineVersion);
        }

        private Version NormalizeVersionToServicePackPrecision(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Version.Build is -1 when a version was built from only two parts; mapping it to 0
            // makes 15.1 compare equal to 15.1.0 instead of lower.
            return new Version(version.Major, version.Minor, version.Build < 0 ? 0 : version.Build);
        }

        private Version NormalizeVersionToMajorVersionPrecision(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Only the major part is kept, so 16.0 and 16.4 compare equal and only a major step
            // counts as a complete upgrade.
            return new Version(version.Major, 0);
        }

        private bool IsDownloadFromV15_1OnV15Online()
        {
            var offlineNormalized = NormalizeVersionToMinorVersionPrecision(m_OfflineVersion);
            var onlineNormalized = NormalizeVersionToMinorVersionPrecision(m_OnlineVersion);

            // version is 15.1 due to architectural change, not because of compatibility statements
            if (offlineNormalized == new Version(15, 1) && onlineNormalized == new Version(15, 0))
            {
                return true;
            }
            return false;
        }

        private Version NormalizeVersionToMinorVersionPrecision(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            return new Version(version.Major, version.Minor);
        }
        
    }
}
