/*
 * Container user control that reports every Tab press as handled, so the container itself does not
 * move focus.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    internal class EditContainerControl : UserControl
    {

        protected override bool ProcessTabKey(bool forward)
        {
            return true;
        }
    }
}
