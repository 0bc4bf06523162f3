// Stands in for the DevExpress control library (no registry serves it): the shared look of a form's bars,
// dock panels and documents.
using System.ComponentModel;
namespace DevExpress.XtraBars
{
    public class BarAndDockingController : Component
    {
        public BarAndDockingController()
        {
        }

        public BarAndDockingController(IContainer container)
        {
            container.Add(this);
        }

        public string PaintStyleName { get; set; }

        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();
    }
}
