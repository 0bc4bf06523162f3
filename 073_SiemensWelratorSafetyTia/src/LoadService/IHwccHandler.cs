using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Gives access to HWCC values on the online and offline side and keeps the temporary copies
    /// used while a download runs.
    /// </summary>
    internal interface IHwccHandler
    {
        /// <returns>HWCC</returns>
        uint GetHWCCExpectedOnline();

        /// <returns>HWCC</returns>
        uint GetHWCCActualOnline();

        /// <param name="fCpu">Offline CPU where HWCC must be taken from</param>
        /// <returns>HWCC</returns>
        uint GetHWCCExpectedOffline(IUnspecificCpu fCpu);

        /// <summary>
        /// Stores all settings needed during the download. WriteTemporaryFailsafeControlValuesToOnlineTree is
        /// called at the end of the download to write the temporay settings to the online.
        /// In cases where there is no WriteTemporaryFailsafeControlValuesToOnlineTree we need some relevant
        /// values in FccConfig, HWCCActual,... 
        /// </summary>
        void StoreAllRelevantFailsafeControlValues(bool hasFollowingSwDownload = false);

        /// <summary>
        /// Combined value of SW part and Hardware part
        /// </summary>
        uint CalcFccConfigHardware(IUnspecificCpu unspecificOfflineCpu, uint fccSwPartOnline);
        /// <summary>
        /// Holds the temporary values until WriteTemporaryFailsafeControlValuesToOnlineTree writes
        /// them to the online tree.
        /// </summary>
        ITemporaryHwccValuesStorage TemporaryHWCCValuesStorage { get; }
        /// <summary>
        /// Check this before relying on members that need the fail-safe control set by
        /// SetFailsafeControl.
        /// </summary>
        bool HasFailsafeControl { get; }
        void SetFailsafeControl(IFailsafeControl failsafeControl);

        /// <summary>
        /// Determines if HWCC is active, no matter the temporaryHwccValuesStorage is set or not.
        /// </summary>
        bool IsHWCCActive();

        /// <summary>
        /// Returns the latest HWCC version of the HWCC block.
        /// </summary>
        uint GetLatestHwccVersion();
    }
}
