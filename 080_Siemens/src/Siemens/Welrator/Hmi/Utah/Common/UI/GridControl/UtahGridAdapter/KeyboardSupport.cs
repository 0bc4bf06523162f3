namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System.Windows.Forms;

    /// <summary>
    /// The keyboard service of a grid adapter's grids: a printable key or F2 on a cell starts its
    /// edit mode, and the typed character is handed on to the cell's editor once it is open. Empty
    /// stands for a grid without it.
    /// </summary>
    public class KeyboardSupport : IKeyboardService
    {
        public static readonly KeyboardSupport Empty = new KeyboardSupport();

        /// <summary>The character of the key that opened the editor; null for F2 or a key that opens none.</summary>
        public object StartEditModeOnKeyDown(KeyEventArgs keyDownArgs)
        {
            if (keyDownArgs == null || keyDownArgs.Control || keyDownArgs.Alt)
            {
                return null;
            }
            if (keyDownArgs.KeyCode == Keys.F2)
            {
                return string.Empty;
            }
            char c = CharOf(keyDownArgs);
            return c == '\0' ? null : c.ToString();
        }

        /// <summary>Types the character that opened the editor into the focused text control.</summary>
        public void SendKeyStrokesToControl(KeyEventArgs keyDownArgs, object additionalData)
        {
            string text = additionalData as string;
            if (!string.IsNullOrEmpty(text) && FocusedControl() is TextBoxBase textBox)
            {
                textBox.SelectedText = text;
            }
        }

        /// <summary>Nothing is kept between keys.</summary>
        public void CleanUpKeyboardBuffer(KeyEventArgs keyDownArgs)
        {
        }

        private static char CharOf(KeyEventArgs args)
        {
            Keys key = args.KeyCode;
            if (key >= Keys.A && key <= Keys.Z)
            {
                char c = (char)('a' + (key - Keys.A));
                return args.Shift ? char.ToUpperInvariant(c) : c;
            }
            if (key >= Keys.D0 && key <= Keys.D9 && !args.Shift)
            {
                return (char)('0' + (key - Keys.D0));
            }
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            {
                return (char)('0' + (key - Keys.NumPad0));
            }
            return '\0';
        }

        private static Control FocusedControl()
        {
            Control control = Form.ActiveForm;
            while (control is ContainerControl container && container.ActiveControl != null)
            {
                control = container.ActiveControl;
            }
            return control;
        }
    }
}
