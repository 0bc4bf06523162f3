/*
 * Derives the update time and the watchdog factor of an IO device connection from the first frame
 * data entry that PnFrameDataCollector returns for it. Each property access calls GetFrameDataList
 * again, so the sync domain sequence may run again each time. When no frame data is found, the
 * update time is 0 and the watchdog factor falls back to 3.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    internal class IoDeviceConnector : IIoDeviceConnector
    {
        private const long s_DefaultValueOfPnIoWatchdogFactor = 3;
        /// <summary>
        /// Base send clock unit in milliseconds; multiplying it by the send clock factor gives the
        /// send clock.
        /// </summary>
        private const float s_SendClockBaseInMs = 0.03125f;

        #region members
        private readonly ICoreObject m_IoDeviceConnector;
        private readonly int? m_StationNumber;

        private readonly IPnFrameDataCollector m_FrameDataCollector;
        #endregion members

        #region properties
        public long PnIoWatchdogFactor
        {
            get
            {
                return GetPnIoWatchdogFactor();
            }
        }


        public float UpdateTime
        {
            get
            {
                return GetUpdateTime();
            }
        }
        #endregion //properties

        #region methods
        public IoDeviceConnector(ICoreObject ioDeviceConnector, int? stationNumber = null)
        {
            m_IoDeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException(nameof(ioDeviceConnector));
            m_StationNumber = stationNumber;

            m_FrameDataCollector = new PnFrameDataCollector(m_IoDeviceConnector, m_StationNumber);
        }


        private float GetUpdateTime()
        {
            var updateTime = 0.0f;

            var frameDatas = m_FrameDataCollector.GetFrameDataList();
            if (frameDatas != null && frameDatas.Count > 0)
            {
                // Only the first frame counts. For example, SendClockFactor 32 and
                // DeviceLocalReductionRatio 4 give 32 × 0.03125 × 4 = 4 ms.
                updateTime = frameDatas[0].SendClockFactor * s_SendClockBaseInMs * frameDatas[0].DeviceLocalReductionRatio;
            }

            return updateTime;
        }

        private long GetPnIoWatchdogFactor()
        {
            var watchdogFactor = s_DefaultValueOfPnIoWatchdogFactor;
            var frameData = m_FrameDataCollector.GetFrameDataList();

            if (frameData != null && frameData.Count > 0)
            {
                // The first frame's factor replaces the default 3, even when it is smaller.
                watchdogFactor = frameData[0].WatchdogFactor;
            }

            return watchdogFactor;
        }
        #endregion //methods
    }
}
