/*
 * Shows a text over several lines inside a user control: all but the last word appear as plain
 * labels, and the last word appears as a link that carries a help id. The layout is rebuilt on
 * every paint. OnDraw discards the previous labels, and InitializeControl word-wraps the text
 * against the control's width by measuring each candidate line. SetMultiLanguageText must be
 * called before the first paint, because layout reads the stored string. SetHelpLinkId triggers a
 * repaint, which registers the link again under the new id.
 */
#region Using
using JetBrains.Annotations;
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
#endregion

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// Custom made link label showing a multi line text
    /// </summary>
    internal class MultiLineLinkLabel : Siemens.Automation.UI.Controls.UserControl
    {
        #region Private Fields
        // ReSharper disable once InconsistentNaming
        private const int BORDER = 0;
        // ReSharper disable once InconsistentNaming
        private const char SEPARATER = ' ';
        /// <summary>
        /// DPI-scaled gap placed between the last label and the link; four times this value is also
        /// added to each label's width.
        /// </summary>
        private readonly int m_Space = DpiAwarenessHelper.GetScaledValue(2);
        /// <summary>
        /// DPI-scaled extra width added to the link label's measured text width.
        /// </summary>
        private readonly int m_Offset = DpiAwarenessHelper.GetScaledValue(10);
        /// <summary>
        /// Font used for every text measurement in the layout.
        /// </summary>
        private readonly Font m_Font = ThemeManager.Instance.DefaultTheme.Font.Default;
        private MultiLanguageString m_MultiLanguageString;
        private Siemens.Automation.UI.Controls.LinkLabel m_LinkLabel;

        /// <summary>
        /// Created on the first layout and reused on later ones.
        /// </summary>
        private TipInfoProvider m_HelpProvider;
        private string m_HelpLinkId;
        #endregion

        public MultiLineLinkLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the link label is created here. It lives as long as the control and is reused on
        /// every repaint, while the plain labels are recreated each time.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_LinkLabel = new Siemens.Automation.UI.Controls.LinkLabel();

            // linkLabel
            this.m_LinkLabel.Location = new System.Drawing.Point(0, 0);
            this.m_LinkLabel.Name = "m_linkLabel";
        }

        /// <summary>
        /// Runs on every layout. An existing provider first unregisters the link, so the link is
        /// never registered with it twice.
        /// </summary>
        private void RegisterHelpLink()
        {
            this.m_LinkLabel.LinkLabelData = m_HelpLinkId;

            if (this.m_HelpProvider == null)
            {
                this.m_HelpProvider = new TipInfoProvider();
            }
            else
            {
                this.m_HelpProvider.Unregister(this.m_LinkLabel);
            }
            this.m_HelpProvider.Register(this.m_LinkLabel);
        }

        /// <summary>
        /// A new label is made for each wrapped line; the caller overwrites its size and location.
        /// </summary>
        private Automation.UI.Controls.Label GetLabel()
        {
            return new Automation.UI.Controls.Label
            {
                // MainInfoLabel
                Location = new System.Drawing.Point(0, 0),
                Name = "m_genericLabel",
                TabIndex = 0,
                TextAlign = ContentAlignment.TopLeft,
                UseCompatibleTextRendering = true
            };
        }

        public void SetMultiLanguageText([NotNull] MultiLanguageString multiLanguageString)
        {
            m_MultiLanguageString = multiLanguageString;
            // Only sets Text. The wrapped layout reads m_MultiLanguageString when the control next
            // paints.
            this.Text = multiLanguageString.ToString();
        }

        public void SetHelpLinkId(string helpId)
        {
            m_HelpLinkId = helpId;
            //force reinitialization
            this.Invalidate();
        }

        protected override void OnDraw(PaintEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // The children are copied before Clear empties the collection. Every removed child
            // except m_LinkLabel is disposed; InitializeControl adds the link label back.
            var oldControls = new Control[this.Controls.Count];
            this.Controls.CopyTo(oldControls, 0);
            this.Controls.Clear();
            foreach (var oldControl in oldControls)
            {
                if (oldControl != m_LinkLabel)
                {
                    oldControl.Dispose();
                }
            }
            InitializeControl(e.Graphics);

            base.OnDraw(e);
        }

        /// <summary>
        /// The link label is disposed only here, because OnDraw keeps it alive across repaints.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (m_HelpProvider != null)
                    {
                        m_HelpProvider.Unregister(m_LinkLabel);
                        m_HelpProvider.Dispose();
                    }

                    m_LinkLabel.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Example: "Open help now" fits the width. The last word is "now". The first pass finds no
        /// remainder, so the line is cut to "Open help" and placed at (0,0). The link "now" is
        /// placed to its right on the same line.
        /// </summary>
        private void InitializeControl(Graphics g)
        {
            var text = m_MultiLanguageString.ToString();
            Size size;
            var textToMeasure = text;
            // y-coordinate for new label
            var y = 0;
            // x-coordinate for new label
            var x = 0;
            var isElipsisNeeded = false;
            // ReSharper disable once IdentifierTypo
            var ellipsisTextToMeasure = text.Substring(text.LastIndexOf(SEPARATER) + 1).Trim();

            while (!isElipsisNeeded)
            {
                size = FailsafeHeaderLabel.MeasureText(g, text, m_Font);

                // Drops trailing words until the line fits; a single word wider than the control
                // is kept as it is.
                while (size.Width > this.Width && text.IndexOf(SEPARATER) >= 0)
                {
                    //cut off last 'word' as long as text fits into control
                    text = text.Substring(0, text.LastIndexOf(SEPARATER));
                    size = FailsafeHeaderLabel.MeasureText(g, text, m_Font);
                }
                // obtain difference between text to measure and already measured substring
                textToMeasure = textToMeasure.Substring(text.Length).Trim();

                //end search of labels when complete description happened to fit into control
                if (text.Equals(ellipsisTextToMeasure))
                {
                    isElipsisNeeded = true;
                    x = 0;
                }
                else
                {
                    if (string.IsNullOrEmpty(textToMeasure))
                    {
                        // we need a space for Ellipsis
                        text = text.Substring(0, text.LastIndexOf(ellipsisTextToMeasure, StringComparison.Ordinal)).Trim();
                        size = FailsafeHeaderLabel.MeasureText(g, text, m_Font);
                        isElipsisNeeded = true;
                    }

                    if (!string.IsNullOrEmpty(text))
                    {
                        var newLabel = GetLabel();
                        newLabel.Size = new Size(size.Width + 4 * m_Space, size.Height);
                        newLabel.Text = text;
                        newLabel.Location = new Point(0, y);
                        x = size.Width + m_Space;
                        this.Controls.Add(newLabel);
                    }
                    text = textToMeasure;
                    // y advances only when another line follows, so the link stays on the line of
                    // the last label.
                    if (!isElipsisNeeded)
                    {
                        y += size.Height;
                    }
                }
            }
            //add ellipsis label and help link
            FailsafeHeaderLabel.MeasureText(g, ellipsisTextToMeasure, m_Font);
            m_LinkLabel.Text = ellipsisTextToMeasure;

            RegisterHelpLink();

            // Placed m_Space to the right of the last label's gap position and one scaled pixel
            // above that line's top.
            m_LinkLabel.Location = new Point(x + m_Space, y - DpiAwarenessHelper.GetScaledValue(1));
            size = FailsafeHeaderLabel.MeasureText(g, ellipsisTextToMeasure, m_Font);
            m_LinkLabel.Size = new Size(size.Width + m_Offset, size.Height + DpiAwarenessHelper.GetScaledValue(2));
            this.Controls.Add(m_LinkLabel);
        }
    }
}
