/*
 * Extends the DevExpress tooltip controller so that hints for tabbed documents, controls and bar
 * item links are shown through the manager of the HelpIDResolver singleton, at the cursor
 * position. Every other object gets the standard DevExpress hint.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using Siemens.Welrator.Hmi.Utah.Common.Utils;

namespace Startup.Common.UI.Controls
{
    public class ToolTipControllerX : ToolTipController
    {
        public ToolTipControllerX()
        {
        }

        protected override void ShowHintCore(ToolTipControllerShowEventArgs eShow)
        {
            HelpIDResolver helpIdResolver = HelpIDResolver.GetInstance();

            // The document info object is unwrapped, so the tooltip is asked for its Document and
            // not for the info object itself.
            IDocumentInfo iDocumentInfo = eShow.SelectedObject as IDocumentInfo;
            if (iDocumentInfo != null)
            {
                helpIdResolver.Manager.ShowToolTip(iDocumentInfo.Document, Cursor.Position, false);
            }
            else if (eShow.SelectedObject is Control || eShow.SelectedObject is BarItemLink)
            {
                helpIdResolver.Manager.ShowToolTip(eShow.SelectedObject, Cursor.Position, false);
            }
            else
            {
                base.ShowHintCore(eShow);
            }
        }

        /// <summary>
        /// Hides only a tooltip shown through the resolver's manager; the base controller's hint is
        /// left alone.
        /// </summary>
        public void HideUtahHintCore()
        {
            HelpIDResolver helpIdResolver = HelpIDResolver.GetInstance();
            helpIdResolver.Manager.HideToolTip();
        }

        /// <summary>
        /// Sets the active control first, then hands the info to the inherited overload of the same
        /// name.
        /// </summary>
        public void SetActiveObjectInfo(Control control, ToolTipControlInfo value)
        {
            ActiveControl = control;
            SetActiveObjectInfo(value);
        }
    }
}
