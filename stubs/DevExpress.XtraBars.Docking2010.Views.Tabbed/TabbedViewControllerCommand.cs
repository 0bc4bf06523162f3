// Stands in for the DevExpress control library (no registry serves it): a command of the tabbed document
// view.
namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class TabbedViewControllerCommand : BaseViewControllerCommand
    {
        public static readonly TabbedViewControllerCommand NewHorizontalDocumentGroup = new TabbedViewControllerCommand("New Horizontal Tab Group");
        public static readonly TabbedViewControllerCommand NewVerticalDocumentGroup = new TabbedViewControllerCommand("New Vertical Tab Group");

        protected TabbedViewControllerCommand(string caption) : base(caption)
        {
        }
    }
}
