using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.DialogController
{
    /// <summary>
    /// The info bar of the master secret dialog: it tells that the PLC configuration data are protected, shown while
    /// the PLC is secured with a master secret, and looks again at the view model on each refresh.
    /// </summary>
    internal class MasterSecretGraphicsContainerControl : Siemens.Automation.UI.Controls.Panel
    {
        private readonly IMasterSecretViewModel m_ViewModel;
        private readonly System.Windows.Forms.Label m_InfoLabel;

        internal MasterSecretGraphicsContainerControl(IMasterSecretViewModel viewModel)
        {
            m_ViewModel = viewModel;
            m_InfoLabel = new System.Windows.Forms.Label
            {
                AutoSize = true,
                Text = MasterSecretResources.ProtectionOfPLCConfiguration_Data,
                AccessibleName = "MasterSecretInfoLabel"
            };
            Controls.Add(m_InfoLabel);
            UpdateInfo();
        }

        public override void Refresh()
        {
            UpdateInfo();
            base.Refresh();
        }

        private void UpdateInfo()
        {
            m_InfoLabel.Visible = m_ViewModel != null && m_ViewModel.IsPlcSecuredWithMasterSecret();
        }
    }
}
