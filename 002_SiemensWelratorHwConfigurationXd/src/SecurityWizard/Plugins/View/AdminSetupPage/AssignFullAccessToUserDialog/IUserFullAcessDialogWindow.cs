/*
 * Declares the dialog for giving users full access to the device. Its single method shows the
 * dialog and returns the outcome as one result object, so callers get the closing state and the
 * edited user grid together.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System;
using Button = Siemens.Automation.UI.Controls.Button;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
using Panel = Siemens.Automation.UI.Controls.Panel;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls.BrowsableGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Layout;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.AssignFullAccessToUserDialog
{
    internal interface IUserFullAcessDialogWindow
    {
        /// <summary>
        /// The returned result pairs the closing DialogResult with the full-access user grid, so
        /// after the call returns a caller reads both from one object and can branch on how the
        /// dialog closed before it uses the grid.
        /// </summary>
        IUserFullAccessDialogWindowResult ShowDialog();
    }
}
