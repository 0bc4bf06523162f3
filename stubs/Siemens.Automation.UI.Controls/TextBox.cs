// Stands in for the host framework's Siemens.Automation.UI.Controls control TextBox, as the PLC languages name it:
// a text box that may take digits only, may hide its context menu, and may show a drop-down.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class TextBox : System.Windows.Forms.TextBox, IControlToolTipSupport, System.ComponentModel.ISupportInitialize
    {
        /// <summary>The designer code of the trace's trigger view brackets the box's settings by these (nothing to defer here).</summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Raised before the box's auto-completion list opens, and before it closes.</summary>
        public event System.EventHandler AutoCompletionControlOpening;

        public event System.EventHandler AutoCompletionControlClosing;

        private AutoCompletionSessionInfo m_AutoCompletionSessionInfo;

        /// <summary>Takes the state of an earlier auto-completion session for the list that opens.</summary>
        public void LoadSessionInfo(object autoCompletionControl, ref AutoCompletionSessionInfo sessionInfo)
        {
            m_AutoCompletionSessionInfo = sessionInfo;
        }

        /// <summary>Gives the state of the auto-completion session of the list that closes (the one taken, if no list kept another).</summary>
        public void RetreiveSessionInfo(object autoCompletionControl, ref AutoCompletionSessionInfo sessionInfo)
        {
            sessionInfo = m_AutoCompletionSessionInfo ?? sessionInfo;
        }

        /// <summary>The tool tip support the control has of its own (none until one is set).</summary>
        public ControlToolTipSupport ControlToolTipSupport { get; set; }

        private bool m_DisplayContextMenu = true;

        /// <summary>Whether the text box takes digits only (and control keys).</summary>
        public bool NumericOnly { get; set; }

        /// <summary>The colour of the box's border.</summary>
        public System.Drawing.Color BorderColor { get; set; }

        /// <summary>The widths of the box's border on each side.</summary>
        public Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth BorderWidth { get; set; }

        public InputMode InputMode { get; set; } = InputMode.AllValid;

        /// <summary>The number typed (the box's text read as one; 0 where it is none), as a numeric box gives it.</summary>
        public decimal Value
        {
            get { return decimal.TryParse(Text, out decimal value) ? value : 0; }
            set { Text = value.ToString(); }
        }

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The text in all languages; setting it shows it as the control's text.</summary>
        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageText
        {
            get { return m_MultiLanguageText; }
            set
            {
                m_MultiLanguageText = value;
                Text = value?.ToString() ?? string.Empty;
            }
        }

        /// <summary>Whether a right click shows the context menu; without it the text box shows an empty one (none).</summary>
        public bool DisplayContextMenu
        {
            get => m_DisplayContextMenu;
            set
            {
                m_DisplayContextMenu = value;
                ContextMenu = value ? null : new ContextMenu();
            }
        }

        /// <summary>Whether the text can be edited (the text box is not read only).</summary>
        public bool EditorEnabled
        {
            get => !ReadOnly;
            set => ReadOnly = !value;
        }

        /// <summary>Whether a number entered must lie between <see cref="Minimum"/> and <see cref="Maximum"/> when the editing ends.</summary>
        public bool ShouldValidateValue { get; set; } = true;

        public decimal Maximum { get; set; } = decimal.MaxValue;

        public decimal Minimum { get; set; } = decimal.MinValue;

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            if (ShouldValidateValue && decimal.TryParse(Text, out decimal value) && (value < Minimum || value > Maximum))
                e.Cancel = true;
            base.OnValidating(e);
        }

        /// <summary>Whether the drop-down of the text box is open.</summary>
        public bool DroppedDown { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if ((NumericOnly || InputMode == InputMode.Numeric) && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                e.Handled = true;
            base.OnKeyPress(e);
        }

        /// <summary>The unit shown after the text, when <see cref="ShowUnitText"/> is set.</summary>
        public string UnitText { get; set; }

        public bool ShowUnitText { get; set; }

        /// <summary>The hint shown in the empty box, when <see cref="ShowPromptText"/> is set.</summary>
        public string PromptText { get; set; }

        public bool ShowPromptText { get; set; }
    }
}
