/*
 * Declares what the full-access dialog returns: the grid root of full-access users together with
 * how the dialog was closed.
 */
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.AssignFullAccessToUserDialog
{
    internal interface IUserFullAccessDialogWindowResult
    {
        IDeviceFullAccessUserGridBrowsable FullAccessUserGridBrowsable { get;}

        DialogResult FullAccessDialogResult { get;}
    }
}
