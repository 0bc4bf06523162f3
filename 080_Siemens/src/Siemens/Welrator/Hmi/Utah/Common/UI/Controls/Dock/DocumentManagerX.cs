/*
 * Sets up a DocumentManagerX that always uses a ToolTipControllerX. TabbedViewX only passes its
 * constructors through to the base tabbed view.
 */
using DevExpress.XtraBars.Docking2010.Views;
using Startup.Common.UI.Controls;
using System.ComponentModel;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock
{
    public class DocumentManagerX : DevExpress.XtraBars.Docking2010.DocumentManager
    {
        #region public methods
        public DocumentManagerX() : base()
        {
            // Both constructors assign the same controller, so tooltips behave alike whether or
            // not a container is given.
            ToolTipController = new ToolTipControllerX();
        }

        public DocumentManagerX(IContainer container)
            : base(container)
        {
            ToolTipController = new ToolTipControllerX();
        }
        #endregion
    }      

    public class TabbedViewX : DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView
    {
        #region Public Methods
        public TabbedViewX() : base()
        {
        }

        public TabbedViewX(System.ComponentModel.IContainer container) : base(container)
        {
        }
        #endregion
    }
}
