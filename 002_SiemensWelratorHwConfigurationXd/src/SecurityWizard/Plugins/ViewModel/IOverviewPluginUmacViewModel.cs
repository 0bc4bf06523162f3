/*
 * Read-only status adapters for the security wizard's overview, one each for master secret, OMS
 * communication, access configuration and legacy PLC protection. IOverviewPluginViewModelFor1200
 * extends this contract with an anonymous-user adapter, so its implementations supply five
 * adapters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.OverviewPlugin;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal interface IOverviewPluginUmacViewModel
    {
        IPropertyAdapter MasterSecretStatusPropertyAdapter { get;}

        IPropertyAdapter OmsCommunicationStatusPropertyAdapter { get;}

        /// <summary>
        /// IOverviewPluginViewModel has no such adapter; it has a single PLC protection adapter in
        /// place of this one and the legacy one.
        /// </summary>
        IPropertyAdapter AccessConfigurationStatusPropertyAdapter { get;}

        IPropertyAdapter LegacyPlcProtectionStatusPropertyAdapter { get;}
    }
}
