// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework.TextBoxElement: a windowless element
// that edits text through an associated WinForms text box; the text box is placed on the host's control over the element
// while the element has the focus, and taken off again when it loses it.
using System;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class TextBoxElement : UIElement
    {
        private readonly TextBox m_TextBox = new TextBox { BorderStyle = BorderStyle.None, Visible = false };
        private bool m_AssociatedControlInitialized;

        public TextBoxElement()
        {
            m_TextBox.TextChanged += (sender, e) => OnTextChanged(e);
        }

        /// <summary>The WinForms text box that does the editing.</summary>
        protected Control AssociatedControl => m_TextBox;

        public override string Text
        {
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value ?? string.Empty; }
        }

        public bool Multiline
        {
            get { return m_TextBox.Multiline; }
            set { m_TextBox.Multiline = value; }
        }

        public bool ReadOnly
        {
            get { return m_TextBox.ReadOnly; }
            set { m_TextBox.ReadOnly = value; }
        }

        public int SelectionStart
        {
            get { return m_TextBox.SelectionStart; }
            set { m_TextBox.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get { return m_TextBox.SelectionLength; }
            set { m_TextBox.SelectionLength = value; }
        }

        /// <summary>The widths of the element's border (none by default).</summary>
        public NCPaintSupport.BorderWidth BorderWidth { get; set; } = new NCPaintSupport.BorderWidth(0, 0, 0, 0);

        /// <summary>The selected text; setting it replaces the selection.</summary>
        public string SelectedText
        {
            get { return m_TextBox.SelectedText; }
            set { m_TextBox.SelectedText = value ?? string.Empty; }
        }

        /// <summary>The zoom of the host element the text box is drawn on (1 outside a host).</summary>
        public float ScaleFactor => FindHostElement()?.ScaleTransform ?? 1f;

        public System.Drawing.Color BorderColor { get; set; }

        /// <summary>Whether Return starts a new line (in a multiline box).</summary>
        public bool ProcessNewLineWithReturn { get; set; }

        /// <summary>The text shown greyed while the box is empty (when ShowPromptText is set).</summary>
        public Siemens.Automation.Basics.MultiLanguageString PromptText { get; set; }

        public bool ShowPromptText { get; set; }

        /// <summary>The theme the box is drawn in.</summary>
        public Siemens.Automation.UI.Theming.Theme Theme => Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme();

        /// <summary>Whether the element is being edited: its text box is shown on the host.</summary>
        public bool IsElementActivated => m_TextBox.Visible;

        /// <summary>Starts editing: the element takes the focus, which shows its text box.</summary>
        protected void ActivateUIElement()
        {
            Focus();
        }

        /// <summary>Called once, before the associated text box is first shown.</summary>
        protected virtual void InitAssociatedControl()
        {
        }

        /// <summary>Called when the element loses the focus and its text box is taken off the host.</summary>
        protected virtual void OnElementDeActivation(EventArgs eventArgs)
        {
        }

        protected override void OnGotFocus(EventArgs e)
        {
            if (!m_AssociatedControlInitialized)
            {
                m_AssociatedControlInitialized = true;
                InitAssociatedControl();
            }
            HostElement host = FindHostElement();
            if (host != null && m_TextBox.Parent != host.Control)
                host.Control.Controls.Add(m_TextBox);
            m_TextBox.Bounds = new System.Drawing.Rectangle(LocationToHost, Size);
            m_TextBox.Font = Font;
            m_TextBox.Visible = true;
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            m_TextBox.Visible = false;
            m_TextBox.Parent?.Controls.Remove(m_TextBox);
            OnElementDeActivation(e);
            base.OnLostFocus(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_TextBox.Parent?.Controls.Remove(m_TextBox);
                m_TextBox.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
