/*
 * View model of the anonymous-access page, with a single adapter that AuthenticationPage binds
 * through a CheckBoxFacade to its enable-anonymous-user check box.
 */
using System.Globalization;
using System.Linq;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.ConfigurationFacade;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizardEnableAnonymousUser;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal interface IAnonymousUserAuthenticationViewModel
    {
        /// <summary>
        /// The page reads this through ?., so a null view model leaves the facade with a null
        /// adapter.
        /// </summary>
        IPropertyAdapter EnableAnonymousAccessControlAdapter { get;}
    }
}
