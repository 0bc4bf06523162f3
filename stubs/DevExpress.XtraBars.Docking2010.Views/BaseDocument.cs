// Stands in for the DevExpress control library (no registry serves it): a document of a document view: a
// control shown in a tab or window.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseDocument : Component
    {
        public Control Control { get; set; }

        public string Caption { get; set; }

        public Image Image { get; set; }
    }
}
