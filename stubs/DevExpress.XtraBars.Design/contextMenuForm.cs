// Stands in for the DevExpress control library (no registry serves it): the designer's dialog that asks
// which context menu of the form to import.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars.Design
{
    public class contextMenuForm : Form
    {
        public ComboBox cbConvert;

        public contextMenuForm()
        {
            Text = "Import a context menu";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(280, 80);
            cbConvert = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(10, 10), Width = 260 };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(110, 45) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 45) };
            Controls.AddRange(new Control[] { cbConvert, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
