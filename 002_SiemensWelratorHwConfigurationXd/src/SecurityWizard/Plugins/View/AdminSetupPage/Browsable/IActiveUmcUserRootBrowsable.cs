/*
 * Declares the root browsable of the active users, a typed browsable that exposes its child
 * entries as one collection.
 */
using System.Linq;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Logging;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable
{
    internal interface IActiveUmcUserRootBrowsable : IBrowsable, IBrowsableTypeInfo
    {
        BrowsableCollection ChildBrowsables { get;}
    }
}
