// Stands in for the DevExpress control library (no registry serves it): the dialog in which a designer
// presses the keys of a shortcut; it gives the shortcut, or the one it started with when cancelled.
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace DevExpress.XtraBars.Editors
{
    public static class ShortcutEditor
    {
        public static object ShowShortcutEditor(IWindowsFormsEditorService service, BarShortcut shortcut)
        {
            Keys pressed = shortcut == null ? Keys.None : shortcut.Key;
            using (Form form = new Form { Text = "Shortcut", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(240, 80), KeyPreview = true, MinimizeBox = false, MaximizeBox = false })
            {
                Label label = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter, Text = new KeysConverter().ConvertToString(pressed) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(70, 48) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(155, 48) };
                form.Controls.AddRange(new Control[] { label, ok, cancel });
                form.CancelButton = cancel;
                form.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu || e.KeyCode == Keys.Escape) return;
                    pressed = e.KeyData;
                    label.Text = new KeysConverter().ConvertToString(pressed);
                    e.Handled = true;
                };
                DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
                return result == DialogResult.OK ? new BarShortcut(pressed) : shortcut;
            }
        }
    }
}
