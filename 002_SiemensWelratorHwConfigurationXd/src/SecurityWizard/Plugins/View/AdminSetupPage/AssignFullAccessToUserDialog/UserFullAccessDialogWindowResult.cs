/*
 * Bundles the outcome of the full-access user dialog: the grid object it was shown with and the
 * DialogResult it closed with, handed back through IUserFullAccessDialogWindowResult.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using System.Windows.Forms;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.AssignFullAccessToUserDialog
{
    internal class UserFullAccessDialogWindowResult : IUserFullAccessDialogWindowResult
    {
        private IDeviceFullAccessUserGridBrowsable m_deviceFullAccessUserGridBrowsable;
        private DialogResult m_dialogResult;

        internal UserFullAccessDialogWindowResult(IDeviceFullAccessUserGridBrowsable deviceFullAccessUserGridBrowsable, DialogResult dialogResult)
        {
            m_deviceFullAccessUserGridBrowsable = deviceFullAccessUserGridBrowsable;
            m_dialogResult = dialogResult;
        }

        /// <summary>
        /// Both members are explicit interface implementations, so callers reach them only through
        /// an IUserFullAccessDialogWindowResult reference, never through the class type.
        /// </summary>
        IDeviceFullAccessUserGridBrowsable IUserFullAccessDialogWindowResult.FullAccessUserGridBrowsable => m_deviceFullAccessUserGridBrowsable;

        DialogResult IUserFullAccessDialogWindowResult.FullAccessDialogResult => m_dialogResult;
    }
}
