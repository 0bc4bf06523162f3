// Stands in for the DevExpress control library (no registry serves it): a command of a document view
// (close, float, ...), shown in the view's menus under its caption.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseViewControllerCommand
    {
        public static readonly BaseViewControllerCommand Close = new BaseViewControllerCommand("Close");
        public static readonly BaseViewControllerCommand CloseAll = new BaseViewControllerCommand("Close All Documents");
        public static readonly BaseViewControllerCommand CloseAllButThis = new BaseViewControllerCommand("Close All But This");
        public static readonly BaseViewControllerCommand Float = new BaseViewControllerCommand("Float");
        public static readonly BaseViewControllerCommand FloatAll = new BaseViewControllerCommand("Float All");

        protected BaseViewControllerCommand(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; }
    }
}
