/*
 * Declares a factory that creates a password dialog controller for a given working context.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "To keep actualize dependecy graph consistent.")]
    internal interface IPasswordDialogWindowControllerFactory
    {
        IPasswordDialogWindowController Create(IWorkingContext workingContext);
    }
}
