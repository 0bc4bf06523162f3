namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    using System;
    using Automation.OMSPlus.Managed;
    using Platform.DOLExternal.Extensions;
    using PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// This class encapsulates logic for providing current firmware versions of online and offline PLC.
    /// The results of first calls to property getters are cached to avoid unnecessary calls to external systems.
    /// </summary>
    internal class DownloadVersionsProvider : IDownloadVersionsProvider
    {
        private readonly IFeatureSetProvider m_FeatureSetProvider;
        private readonly ILoadConditionOMSUtilitiesWrapper m_OmsWrapper;

        /// <summary>
        /// The cached offline version
        /// </summary>
        private Version m_OfflineVersion;

        /// <summary>
        /// The cached online version
        /// </summary>
        private Version m_OnlineVersion;

        public DownloadVersionsProvider(IFeatureSetProvider featureSetProvider, ILoadConditionOMSUtilitiesWrapper omsWrapper)
        {
            this.m_FeatureSetProvider = featureSetProvider ?? throw new ArgumentNullException(nameof(featureSetProvider));
            this.m_OmsWrapper = omsWrapper ?? throw new ArgumentNullException(nameof(omsWrapper));                                          
        }

        /// <summary>
        /// Gets the offline version  
        /// </summary>
        /// <value>
        /// The offline version.
        /// </value>
        Version IDownloadVersionsProvider.GetOfflineVersion => m_OfflineVersion ?? (m_OfflineVersion = m_FeatureSetProvider.GetFeatureSet<IProjectCompatibilityFeatureSet>().ProjectVersion());

        /// <summary>
        /// Gets the online version.
        /// </summary>
        /// <value>
        /// The online version.
        /// </value>
        Version IDownloadVersionsProvider.GetOnlineVersion
        {
            get
            {
                if (m_OnlineVersion != null)
                {
                    return m_OnlineVersion;
                }

                // A failed read returns an empty Version without caching it, so the next call
                // tries again.
                if (m_OmsWrapper.GetOfflineChangeTimeStamp(out var offlineChangeTimestamp).Code != ErrorCode.NoError)
                {
                    return new Version();
                }

                if (m_OmsWrapper.GetOnlineEsVersion(out var onlineEsVersion).Code != ErrorCode.NoError)
                {
                    return new Version();
                }

                // A major version of 0 together with a change timestamp later than PLC time zero
                // is reported as 10.5.
                if (LastDownloadToOnlinePlcWasWith_V105(onlineEsVersion, offlineChangeTimestamp.Ticks))
                {
                    m_OnlineVersion = new Version("10.5");
                }
                else
                {
                    m_OnlineVersion = onlineEsVersion;
                }

                return m_OnlineVersion;
            }
        }

        /// <summary>
        /// this method tells if the last download was done by TIA V16 to an old CPU (e.g. V2)
        /// in that CPU TypeInfo wasn't present, so both versions are DL-compatible
        /// The last download is identified by incorrect OSVersion (00.00.00.00) 
        /// and timestamp equals to the timestamp of the last onlinechangetime
        /// </summary>
        /// <param name="onlineVersion">The version reported by the online PLC.</param>
        /// <param name="onlineTimestampTicks">The ticks of the change timestamp.</param>
        /// <returns>True if last download to this PLC was done by TIA V16, false otherwise.</returns>
        private static bool LastDownloadToOnlinePlcWasWith_V105(Version onlineVersion, long onlineTimestampTicks)
        {
            if (onlineVersion == null)
            {
                throw new ArgumentNullException(nameof(onlineVersion));
            }

            // Only a zero major version is checked; any real version is returned unchanged.
            if (onlineVersion.Major == 0)
            {
                return onlineTimestampTicks > DateTimeExtensions.ConvertPLCToESTime(0).Ticks;
            }
            return false;
        }
    }
}
