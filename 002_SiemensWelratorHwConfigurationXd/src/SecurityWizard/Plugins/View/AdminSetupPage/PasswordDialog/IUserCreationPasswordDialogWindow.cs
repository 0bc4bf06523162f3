/*
 * Contract for the window that collects a new user: a modal ShowDialog that returns a Windows
 * Forms DialogResult, and a read-only NewUser of the user-management IUser type that a caller can
 * read once it has checked that result.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security;
using Control = System.Windows.Forms.Control;
using DialogResult = System.Windows.Forms.DialogResult;
using FormStartPosition = System.Windows.Forms.FormStartPosition;
using IUser=Siemens.Automation.Umac.BL.UserManagement.Administration.IUser;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Layout;
using SizeGripStyle = System.Windows.Forms.SizeGripStyle;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface
{
    internal interface IUserCreationPasswordDialogWindow
    {
        /// <summary>
        /// There is no setter, so only the implementation decides which user this holds; nothing
        /// here says whether it is null before the dialog is shown or after a cancel.
        /// </summary>
        IUser NewUser { get;}

        /// <summary>
        /// DialogResult is the Windows Forms type aliased above, so callers compare the result with
        /// values such as DialogResult.OK.
        /// </summary>
        DialogResult ShowDialog();
    }
}
