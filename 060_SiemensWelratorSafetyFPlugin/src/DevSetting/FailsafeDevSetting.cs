/*
 * Exposes development-setting queries as a DLC by forwarding each query to the XMLEncryptor
 * singleton, and disposes that singleton when the DLC is about to be detached.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.DevSetting
{
    internal class FailsafeDevSetting : AbstractDlc, IFailsafeDevSetting, INonPersistedDevSettings
    {
        /// <summary>
        /// Default constructor, necessary for AbstractDlc
        /// </summary>
        private FailsafeDevSetting()
        {
        }

        #region Overrides of AbstractDlc
        protected override void OnPreDetach()
        {
            // The singleton is disposed only when an instance already exists; the two query
            // methods below read Instance without this check.
            if(XMLEncryptor.HasInstance)
            {
                XMLEncryptor.Instance.Dispose();
            }
        }

        #endregion

        #region Implementation of IFailsafeDevSetting

        public bool IsDeveloperSettingActive(DevelopmentSettings developmentSetting)
        {
            return XMLEncryptor.Instance.IsDeveloperSettingActive(developmentSetting);
        }

        #endregion

        #region Implementation of INonPersistedDevSettings

        public bool IsNonPersistedSettingActive(DevelopmentSettings developmentSetting)
        {
            return XMLEncryptor.Instance.IsNonPersistedSettingActive(developmentSetting);
        }

        #endregion
    }
}
