// Stands in for the DevExpress control library (no registry serves it): a control shown in a control form:
// it sizes the form.
using System.Drawing;
namespace DevExpress.XtraBars.Forms
{
    public interface IFormContainedControl
    {
        Size CalcSize(int width);

        void SetParentForm(ControlForm form);
    }
}
