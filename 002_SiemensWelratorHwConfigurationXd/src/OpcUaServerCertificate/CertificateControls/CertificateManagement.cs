using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls
{
    /// <summary>
    /// The certificate management page of a device: the switch "use the global security settings" (the page's
    /// "UseGlobalSecuritySettings" adapter). With it on, the certificates are kept by the global security settings
    /// rather than by the device's own certificate manager lists.
    /// </summary>
    public class CertificateManagement : UserControl, IUserControlInit
    {
        private readonly ICertificateHelpFactory m_CertificateHelpFactory;
        private CheckBox m_UseGlobalSecuritySettings;
        private CheckBoxFacade m_UseGlobalSecuritySettingsFacade;

        internal CertificateManagement(ICertificateHelpFactory certificateHelpFactory)
        {
            m_CertificateHelpFactory = certificateHelpFactory;
        }

        /// <summary>The device the page belongs to ("ConfigObject" of the parameters).</summary>
        internal IConfigBase ConfigObject { get; private set; }

        /// <summary>The switch's adapter (null when the page has none).</summary>
        internal IPropertyAdapter UseGlobalSecuritySettingsAdapter { get; private set; }

        public void Initialize(IList<IPropertyAdapter> propertyAdapters, NameObjectCollection parameters)
        {
            ConfigObject = parameters?["ConfigObject"] as IConfigBase;
            UseGlobalSecuritySettingsAdapter = propertyAdapters?.FirstOrDefault(adapter => adapter != null && adapter.PropertyName == CertificateConstants.UseGlobalSecuritySettings);

            m_UseGlobalSecuritySettings = new CheckBox
            {
                AutoSize = true,
                Location = new System.Drawing.Point(0, 10),
                Text = new MultiLanguageString("Text_UseGlobalSecuritySettings", typeof(OpcUaResources)).ToString(),
                AccessibleName = CertificateConstants.UseGlobalSecuritySettings,
                Enabled = ConfigObject == null || !ConfigObject.IsReadOnly()
            };
            Controls.Add(m_UseGlobalSecuritySettings);
            m_UseGlobalSecuritySettingsFacade = new CheckBoxFacade(m_UseGlobalSecuritySettings)
            {
                Adapter = UseGlobalSecuritySettingsAdapter
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_UseGlobalSecuritySettingsFacade != null)
            {
                m_UseGlobalSecuritySettingsFacade.Dispose();
                m_UseGlobalSecuritySettingsFacade = null;
            }

            base.Dispose(disposing);
        }
    }
}
