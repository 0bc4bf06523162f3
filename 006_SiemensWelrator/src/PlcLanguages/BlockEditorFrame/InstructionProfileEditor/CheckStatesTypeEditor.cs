using System.Drawing.Design;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Shows the check state of the "Selected" property as a check box. Without the indeterminate state a partly
    /// selected element is shown checked.
    /// </summary>
    internal class CheckStatesTypeEditor : UITypeEditor
    {
        private readonly bool m_ShowIndeterminate;

        public CheckStatesTypeEditor(bool showIndeterminate)
        {
            m_ShowIndeterminate = showIndeterminate;
        }

        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            ButtonState buttonState = ButtonState.Normal;
            if (e.Value is CheckState checkState && checkState != CheckState.Unchecked)
            {
                buttonState = ButtonState.Checked;
                if (checkState == CheckState.Indeterminate && m_ShowIndeterminate)
                {
                    buttonState |= ButtonState.Inactive;
                }
            }
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, buttonState);
        }
    }
}
