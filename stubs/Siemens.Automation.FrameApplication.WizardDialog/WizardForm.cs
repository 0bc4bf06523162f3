// Stand-in for the host framework: the modal wizard dialog the wizard factory makes. It shows the pages it is given one after
// another (the page's title, hint and content), with the check box of its initialization below them; Back goes to the page
// before, Next to the page after while the page's input is valid, Finish (on the last page, while valid) closes it finished,
// Cancel or the window's close button closes it cancelled. Closed, it disposes the pages (those that can be).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public class WizardForm : Form, IWizard
    {
        readonly IList<IWizardPage> m_Pages;
        readonly Label m_TitleLabel = new Label { Name = "m_TitleLabel", Dock = DockStyle.Top, AutoSize = false, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
        readonly Label m_HintLabel = new Label { Name = "m_HintLabel", Dock = DockStyle.Top, AutoSize = false, Height = 36 };
        readonly Panel m_ContentPanel = new Panel { Name = "m_ContentPanel", Dock = DockStyle.Fill, AutoScroll = true };
        readonly CheckBox m_CheckBox = new CheckBox { Name = "m_CheckBox", AutoSize = true, Dock = DockStyle.Left };
        readonly Button m_BackButton = new Button { Name = "m_BackButton", Text = "< Back" };
        readonly Button m_NextButton = new Button { Name = "m_NextButton", Text = "Next >" };
        readonly Button m_FinishButton = new Button { Name = "m_FinishButton", Text = "Finish" };
        readonly Button m_CancelButton = new Button { Name = "m_CancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
        int m_PageIndex = -1;

        public WizardForm(WizardInitializationContext context)
        {
            m_Pages = context.Pages;
            Text = context.Header?.ToString() ?? string.Empty;
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            CancelButton = m_CancelButton;
            if (context.CheckBox != null)
            {
                m_CheckBox.Text = context.CheckBox.Text?.ToString() ?? string.Empty;
                m_CheckBox.Visible = context.CheckBox.IsVisible;
                m_CheckBox.Checked = context.CheckBox.IsChecked;
            }
            else
            {
                m_CheckBox.Visible = false;
            }

            var buttons = new FlowLayoutPanel { Name = "m_ButtonPanel", Dock = DockStyle.Right, FlowDirection = FlowDirection.LeftToRight, AutoSize = true, WrapContents = false };
            buttons.Controls.AddRange(new Control[] { m_BackButton, m_NextButton, m_FinishButton, m_CancelButton });
            var bottom = new Panel { Name = "m_BottomPanel", Dock = DockStyle.Bottom, Height = 36 };
            bottom.Controls.Add(buttons);
            bottom.Controls.Add(m_CheckBox);
            Controls.Add(m_ContentPanel);
            Controls.Add(m_HintLabel);
            Controls.Add(m_TitleLabel);
            Controls.Add(bottom);

            m_BackButton.Click += (sender, e) => ShowPage(m_PageIndex - 1);
            m_NextButton.Click += (sender, e) =>
            {
                if (CurrentPage.IsValid)
                {
                    ShowPage(m_PageIndex + 1);
                }
            };
            m_FinishButton.Click += (sender, e) =>
            {
                if (CurrentPage.IsValid)
                {
                    DialogResult = DialogResult.OK;
                }
            };
            ShowPage(0);
        }

        IWizardPage CurrentPage => m_Pages[m_PageIndex];

        /// <summary>Shows the dialog until it is closed: finished by Finish, else cancelled; and the check box's state then.</summary>
        public IWizardResult ShowModalDialog()
        {
            DialogResult result = m_Pages.Count == 0 ? DialogResult.Cancel : ShowDialog();
            var wizardResult = new WizardResult(result == DialogResult.OK ? WizardResultType.Finish : WizardResultType.Cancel, m_CheckBox.Checked);
            // The pages own their content: it leaves the dialog before the dialog goes, and the pages, done with, go with it.
            if (m_PageIndex >= 0)
            {
                CurrentPage.IsValidChanged -= OnIsValidChanged;
            }
            m_ContentPanel.Controls.Clear();
            Dispose();
            foreach (IDisposable page in m_Pages.OfType<IDisposable>())
            {
                page.Dispose();
            }
            return wizardResult;
        }

        void ShowPage(int index)
        {
            if (index < 0 || index >= m_Pages.Count || index == m_PageIndex)
            {
                return;
            }
            if (m_PageIndex >= 0)
            {
                CurrentPage.IsValidChanged -= OnIsValidChanged;
            }
            m_PageIndex = index;
            IWizardPage page = CurrentPage;
            m_TitleLabel.Text = page.Title?.ToString() ?? string.Empty;
            m_HintLabel.Text = page.Hint?.ToString() ?? string.Empty;
            m_ContentPanel.Controls.Clear();
            if (page.ContentControl != null)
            {
                page.ContentControl.Dock = DockStyle.Fill;
                m_ContentPanel.Controls.Add(page.ContentControl);
            }
            page.IsValidChanged += OnIsValidChanged;
            UpdateButtons();
        }

        void OnIsValidChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        void UpdateButtons()
        {
            bool last = m_PageIndex == m_Pages.Count - 1;
            m_BackButton.Enabled = m_PageIndex > 0;
            m_NextButton.Enabled = !last && CurrentPage.IsValid;
            m_FinishButton.Enabled = last && CurrentPage.IsValid;
        }
    }
}
