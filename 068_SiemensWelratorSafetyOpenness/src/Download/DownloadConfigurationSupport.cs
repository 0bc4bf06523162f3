/*
 * Claims and builds download configurations only for load settings of the fail-safe load service
 * whose message id is NormalDownloadPlus. Both interface methods test the same pair of ids, so a
 * setting resolves to a configuration exactly when IsResponsible returns true for it.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Openness.OnlineServices.Download;
using Siemens.Automation.Openness.OnlineServices.Properties;
using Siemens.Welrator.Safety.Interface;
using ILoadSettingSelection = global::Siemens.Welrator.Safety.Openness.PropertyAdapter.ILoadSettingSelection;

namespace Siemens.Welrator.Safety.Openness.Download
{
    /// <summary>
    /// Failsafe implementation of <see cref="IDownloadConfigurationSupport"/>.
    /// </summary>
    internal class DownloadConfigurationSupport : AbstractDlc, IDownloadConfigurationSupport
    {
        #region constructor
        
        private DownloadConfigurationSupport()
        {
        }

        #endregion
        #region IDownloadConfigurationSupport

        bool IDownloadConfigurationSupport.IsResponsible(ILoadSetting loadSetting)
        {
            if (loadSetting == null)
            {
                throw new ArgumentNullException(nameof(loadSetting));
            }
            return loadSetting.ServiceId == "Siemens.Simatic.Safety.Tia.FailsafeLoadService" && loadSetting.MessageId == "NormalDownloadPlus";
        }

        IBrowsable IDownloadConfigurationSupport.ResolveDownloadConfiguration(ILoadSetting loadSetting)
        {
            if (loadSetting == null)
            {
                throw new ArgumentNullException(nameof(loadSetting));
            }
            // Each call builds a new SafetyProgramConfiguration, and the load setting must also
            // implement ILoadSettingSelection or the cast throws; any other service or message id
            // yields null.
            return loadSetting.ServiceId == "Siemens.Simatic.Safety.Tia.FailsafeLoadService"
                ? loadSetting.MessageId != "NormalDownloadPlus"
                    ? (IBrowsable)null
                    : new SafetyProgramConfiguration((ILoadSettingSelection)loadSetting, WorkingContext)
                : null;
        }

        #endregion
    }
}
