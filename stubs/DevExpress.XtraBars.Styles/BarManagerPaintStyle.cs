// Stands in for the DevExpress control library (no registry serves it): a named paint style of the bars.
namespace DevExpress.XtraBars.Styles
{
    public class BarManagerPaintStyle
    {
        public BarManagerPaintStyle(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
