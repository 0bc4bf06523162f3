// Stands in for the DevExpress control library (no registry serves it): the component that shows a form's
// child windows as documents of a view.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010.Views;
namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentManager : Component
    {
        private BaseView view;

        public DocumentManager()
        {
        }

        public DocumentManager(IContainer container)
        {
            container.Add(this);
        }

        public BaseView View
        {
            get { return view; }
            set
            {
                view = value;
                if (view != null)
                {
                    view.Manager = this;
                }
            }
        }

        public ToolTipController ToolTipController { get; set; }

        public Form MdiParent { get; set; }

        public object MenuManager { get; set; }

        public BarAndDockingController BarAndDockingController { get; set; }

        public RibbonAndBarsMergeStyle RibbonAndBarsMergeStyle { get; set; }

        // Holds back the view's layout while documents are added or removed.
        public void BeginUpdate()
        {
            view?.BeginUpdate();
        }

        public void EndUpdate()
        {
            view?.EndUpdate();
        }

        public Point ScreenToClient(Point point)
        {
            return MdiParent == null ? point : MdiParent.PointToClient(point);
        }

        public BaseViewHitInfo CalcHitInfo(Point point)
        {
            return view == null ? null : view.CalcHitInfo(point);
        }

        public void Update()
        {
            MdiParent?.Invalidate(true);
        }
    }
}
