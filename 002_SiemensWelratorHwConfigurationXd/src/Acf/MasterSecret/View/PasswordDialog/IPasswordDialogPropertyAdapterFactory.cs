/*
 * Declares a factory for password dialog control adapters. Each adapter is created for a property
 * name and receives a dependent adapter and a password policy service from the user management
 * library.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "To keep actualize dependecy graph consistent.")]
    internal interface IPasswordDialogPropertyAdapterFactory
    {
        /// <summary>
        /// Get the adapter for the control in the password dialog.
        /// </summary>
        IPropertyAdapter CreatePropertyAdapter(string propertyName, IPropertyAdapter dependentPropertyAdapter, IPasswordPolicyService passwordPolicyService);
    }
}
