// Stands in for the host framework's Siemens.Automation.UI.Controls control NumericUpDown, as the PLC languages name it:
// a numeric up-down with a unit shown after the value, a length limit, and up/down steps a caller may give.
namespace Siemens.Automation.UI.Controls
{
    public class NumericUpDown : System.Windows.Forms.NumericUpDown
    {
        private int m_MaxLength = 32767;
        private string m_UnitText = string.Empty;
        private bool m_ShowUnitText;
        private NumericUpDownIncrementDecrementCallback m_IncrementCallback;
        private NumericUpDownIncrementDecrementCallback m_DecrementCallback;

        /// <summary>The most characters the value's text may have.</summary>
        public int MaxLength
        {
            get => m_MaxLength;
            set
            {
                m_MaxLength = value;
                foreach (System.Windows.Forms.Control child in Controls)
                    if (child is System.Windows.Forms.TextBoxBase edit)
                        edit.MaxLength = value;
            }
        }

        public string UnitText
        {
            get => m_UnitText;
            set
            {
                m_UnitText = value ?? string.Empty;
                UpdateEditText();
            }
        }

        public bool ShowUnitText
        {
            get => m_ShowUnitText;
            set
            {
                m_ShowUnitText = value;
                UpdateEditText();
            }
        }

        /// <summary>The up and down buttons take the text of the next value from the callbacks instead of stepping by Increment.</summary>
        public void RemoveUpDownCallbacks()
        {
            m_IncrementCallback = null;
            m_DecrementCallback = null;
        }

        private bool m_DisplayContextMenu = true;

        /// <summary>Whether a right click shows the context menu; without it the box shows an empty one (none).</summary>
        public bool DisplayContextMenu
        {
            get { return m_DisplayContextMenu; }
            set
            {
                m_DisplayContextMenu = value;
                ContextMenu = value ? null : new System.Windows.Forms.ContextMenu();
            }
        }

        /// <summary>Whether a held button steps by growing amounts.</summary>
        public bool MultipleIncrementValue { get; set; }

        public void AddUpDownCallbacks(NumericUpDownIncrementDecrementCallback incrementCallback, NumericUpDownIncrementDecrementCallback decrementCallback)
        {
            m_IncrementCallback = incrementCallback;
            m_DecrementCallback = decrementCallback;
        }

        public override void UpButton()
        {
            if (m_IncrementCallback == null)
                base.UpButton();
            else
                SetText(m_IncrementCallback());
        }

        public override void DownButton()
        {
            if (m_DecrementCallback == null)
                base.DownButton();
            else
                SetText(m_DecrementCallback());
        }

        protected override void UpdateEditText()
        {
            base.UpdateEditText();
            if (m_ShowUnitText && m_UnitText.Length > 0)
                Text = Text + " " + m_UnitText;
        }

        protected override void ValidateEditText()
        {
            if (m_ShowUnitText && m_UnitText.Length > 0 && Text.EndsWith(m_UnitText, System.StringComparison.Ordinal))
                Text = Text.Substring(0, Text.Length - m_UnitText.Length).TrimEnd();
            base.ValidateEditText();
        }

        private void SetText(string text)
        {
            if (text == null)
                return;
            UserEdit = true;
            Text = text;
            ValidateEditText();
        }

        /// <summary>The hint shown in the empty box, when <see cref="ShowPromptText"/> is set.</summary>
        public string PromptText { get; set; }

        public bool ShowPromptText { get; set; }

        /// <summary>Whether a value entered must lie between Minimum and Maximum.</summary>
        public bool ShouldValidateValue { get; set; } = true;

        /// <summary>Whether the value was changed since it was last set so.</summary>
        public bool Modified { get; set; }

        /// <summary>Whether a value may be typed in; without it the value changes by the up and down buttons alone.</summary>
        public bool TextInput
        {
            get { return !ReadOnly; }
            set { ReadOnly = !value; }
        }
    }
}
