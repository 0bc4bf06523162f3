using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.Controls
{
    /// <summary>
    /// Class to hold the helper content control for the more information
    /// </summary>
    internal class MoreInfoLinkLabelControl : Siemens.Automation.UI.Controls.Panel
    {
        /// <summary>
        /// UI Resource id for the Link label panel which holds the link label with details in results screen after setting or validating the
        /// master secret password
        /// </summary>
        private readonly string m_ScreenResourceId;

        private ITipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// Helpid for the link label for more information
        /// </summary>
        private readonly string m_HelpId;

        /// <summary>
        /// Left padding to display the link label
        /// </summary>
        private readonly int m_LeftPadding;

        /// <summary>
        /// More information link label panel
        /// </summary>
        private LinkLabel m_LinkLabel;

        /// <summary>
        /// Constructor to intitalize the values of message id, helpid and  link label position
        /// </summary>
        /// <param name="screenResourceId">Ui resource to display for the link label</param>
        /// <param name="helpId">Helpid for the link label to display more information</param>
        /// <param name="leftPadding">Position to display the link label</param>
        internal MoreInfoLinkLabelControl(string screenResourceId, string helpId, int leftPadding = -1)
        {
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            m_ScreenResourceId = screenResourceId;
            m_HelpId = helpId;
            // A value of -1 means the default padding of 31 pixels, so an explicit -1 padding
            // cannot be chosen.
            m_LeftPadding = leftPadding == -1 ? 31 : leftPadding;
            InitializeInfoPanel();
        }

        /// <summary>
        /// Initialize the information panel with link label
        /// </summary>
        private void InitializeInfoPanel()
        {
            m_LinkLabel = new LinkLabel()
            {
                LinkLabelData = m_HelpId,
                Style = LabelStyle.OnlineHelp,
                Left = m_LeftPadding,
                TabStop = false,
                Text = m_ScreenResourceId,
                AccessibleName = "MoreInformationLinkLabel"
            };
            // Width is estimated at 6 pixels per character, so a 20 character text gets 120
            // pixels; longer or wider glyphs may be clipped.
            m_LinkLabel.Width = m_LinkLabel.Text.Length * 6;
            // Registered so that the online-help tooltip shows on the label; it is unregistered in
            // Dispose.
            m_TipInfoProvider.Register(m_LinkLabel);
            Controls.Add(m_LinkLabel);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_TipInfoProvider != null)
            {
                // Unregister comes before disposing the provider and the label so the provider
                // never holds a disposed control.
                m_TipInfoProvider.Unregister(m_LinkLabel);
                m_TipInfoProvider.Dispose();
                m_TipInfoProvider = null;
            }
            if (m_LinkLabel != null)
            {
                m_LinkLabel.Dispose();
                m_LinkLabel = null;
            }
            // Managed members are released even when disposing is false.
            base.Dispose(disposing);
        }
    }
}
