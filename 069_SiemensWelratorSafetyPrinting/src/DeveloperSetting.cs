/*
 * Reports two developer switches. Each getter returns the value assigned through its setter if
 * there is one, and otherwise asks the failsafe developer-setting service loaded in the
 * constructor; once assigned, a value cannot be cleared back to the service's answer.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Printing
{
    public class DeveloperSetting
    {
        private readonly IFailsafeDevSetting m_DevSetting;
        private bool? m_DisableCheckUnreleasedLibraryBlocks;
        private bool? m_SimulatePrototypeFlagRemoved;

        /// <summary>
        /// The service is loaded once through the working context's DLC manager, and the cast
        /// throws InvalidCastException if the loaded object does not implement IFailsafeDevSetting.
        /// </summary>
        internal DeveloperSetting(IWorkingContext workingContext)
        {
            m_DevSetting = (IFailsafeDevSetting) workingContext.DlcManager.Load(Dlcs.DevSettingDispatch);
        }

        public bool DisableCheckUnreleasedLibraryBlocks
        {
            get
            {
                if (m_DisableCheckUnreleasedLibraryBlocks.HasValue)
                    return m_DisableCheckUnreleasedLibraryBlocks.Value;
                return m_DevSetting.IsDeveloperSettingActive(DevelopmentSettings.DisableFirmwareCheckOfLibraryBlocks);
            }
            set => m_DisableCheckUnreleasedLibraryBlocks = value;
        }

        public bool SimulatePrototypeFlagRemoved
        {
            get
            {
                if (m_SimulatePrototypeFlagRemoved.HasValue)
                    return m_SimulatePrototypeFlagRemoved.Value;
                return m_DevSetting.IsDeveloperSettingActive(DevelopmentSettings.RemoveFotypFlags);
            }
            set => m_SimulatePrototypeFlagRemoved = value;
        }
    }
}
