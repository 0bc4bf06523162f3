/*
 * Declares a provider that builds, from the caller's browsing filter, the browsable collection of
 * users given to the user interface.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable
{
    internal interface IUserBrowsableProvider
    {
        BrowsableCollection GetUiBrowsableCollection(IBrowsingFilter filter);
    }
}
