// Stands in for the host framework's Siemens.Automation.Basics.Clipboard class StandardDragDropSupport: the standard drag and drop
// support of a browsable grid; grids derive their own and override what a drop on the body does.
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Automation.Basics.Clipboard
{
    public class StandardDragDropSupport : IDragDropSupport
    {
        public StandardDragDropSupport()
        {
        }

        /// <summary>The support of a view's grid: its browsables given by the provider; a drop that hits no row lands on
        /// the default target.</summary>
        public StandardDragDropSupport(IWorkingContext workingContext, string viewId,
            Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData.IBrowsableProvider browsableProvider, Browsing.IBrowsable defaultDropTarget)
        {
            WorkingContext = workingContext;
            ViewId = viewId;
            BrowsableProvider = browsableProvider;
            DefaultDropTarget = defaultDropTarget;
        }

        protected IWorkingContext WorkingContext { get; }

        protected string ViewId { get; }

        protected Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData.IBrowsableProvider BrowsableProvider { get; }

        protected Browsing.IBrowsable DefaultDropTarget { get; }

        protected virtual void OnBodyDragDrop(IGrid body, DragEventArgs args)
        {
        }
    }
}
