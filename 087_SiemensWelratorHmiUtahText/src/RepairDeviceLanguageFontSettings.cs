/*
 * Repair step that makes the device language font setting manager load its objects when a project
 * is opened or converted.
 */
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.LogHelper;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class RepairDeviceLanguageFontSettings : IProjectRepairService
    {
        public RepairDeviceLanguageFontSettings()
        {
        }

        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            // When the host or the manager cannot be found nothing happens; the conversion flag
            // and info lists are not read.
            IManagerHost host = context.GetService(typeof (IManagerHost)) as IManagerHost;

            if (host != null)
            {
                DeviceLanguageFontSettingManager deviceLanguageFontSettingManager =
                    host[TypeResolver.DeviceLanguageFontSetting] as DeviceLanguageFontSettingManager;

                if (deviceLanguageFontSettingManager != null)
                {
                    deviceLanguageFontSettingManager.EnsureObjectsLoaded(MemberSelector.Default);
                }
            }
        }

        /// <summary>
        /// No repair types are chained.
        /// </summary>
        public void Chain(IContext context, IList actTypes)
        {
        }
    }
}
