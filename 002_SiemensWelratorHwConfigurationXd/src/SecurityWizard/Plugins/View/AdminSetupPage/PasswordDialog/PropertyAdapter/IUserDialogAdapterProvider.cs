/*
 * Contract for an object that hands out data-binding property adapters by property name and
 * reports whether the values behind them are valid as a whole.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter
{
    internal interface IUserDialogAdapterProvider
    {
        bool IsValid();

        /// <summary>
        /// The lookup key is a plain string, so a misspelt name is not caught at compile time, and
        /// what comes back for an unknown name depends on the implementation.
        /// </summary>
        IPropertyAdapter GetPropertyAdapter( string propertyName );
    }
}
