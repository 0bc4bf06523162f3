/*
 * Reports whether the FAAoverGsdmlDeviceProperty development setting is active, but only when the
 * resolved developer-setting service is a dispatch service whose plug-in flag is set.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.FAAoverGsdml;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.FAAoverGsdml
{
    internal class FAAoverGsdmlDlc : AbstractDlc, IFAAoverGsdml
    {
        /// <summary>
        /// False when the resolved service is not an IFailsafeDevSettingDispatch, otherwise its
        /// IsFPlugInInstalled value.
        /// </summary>
        private bool IsFPluginInstalled =>
            Resolve<IFailsafeDevSetting>() is IFailsafeDevSettingDispatch && (Resolve<IFailsafeDevSetting>() as IFailsafeDevSettingDispatch).IsFPlugInInstalled;

        private FAAoverGsdmlDlc()
           : base()
        { }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            // Registers the service that later Resolve<IFailsafeDevSetting> calls in this class
            // return.
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        #region IFAAoverGsdml Members

        public bool TryCheckIsActive()
        {
            // The && short-circuits, so the setting is never queried when the plug-in check fails.
            return IsFPluginInstalled && Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.FAAoverGsdmlDeviceProperty);
        }
        #endregion
    }
}
