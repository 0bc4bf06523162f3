using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Hwcn.FHwcn.FEngineItf
{
    /// <summary>
    /// What the hardware configuration tells the safety program of an online CPU (FCpuInfo.GetFOnlineCpuInfo): its name and
    /// its operating mode as the framework's online service reads it of the device (Offline where the CPU is not connected);
    /// the members no caller in the tree reaches on an online CPU are not written.
    /// </summary>
    internal sealed class FOnlineCpuInfo : IFOnlineCpuInfo
    {
        private readonly ICoreObject m_OnlineCpu;
        private readonly IOnlineService m_OnlineService;

        internal FOnlineCpuInfo(ICoreObject onlineCpu, IOnlineService onlineService)
        {
            m_OnlineCpu = onlineCpu ?? throw new ArgumentNullException(nameof(onlineCpu));
            m_OnlineService = onlineService;
        }

        public OnlineOperatingMode OperatingMode => m_OnlineService?.FindOnlineItemProxy(m_OnlineCpu)?.GetOperatingMode() ?? OnlineOperatingMode.Offline;

        public string OnlinePlcName => m_OnlineCpu.GetName();

        public bool IsActiveFPlc => throw NotWritten();

        public bool IsFailsafeSupported => throw NotWritten();

        /// <summary>Raised where the device reports a new operating mode; the online service reports none to this class.</summary>
        public event OperationModeChangedDelegate OperationModeChanged;

        public void Dispose()
        {
            OperationModeChanged = null;
        }

        private static NotSupportedException NotWritten() => new NotSupportedException("this member of the hardware configuration's online CPU information is not written");
    }
}
