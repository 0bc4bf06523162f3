/*
 * A three-adapter overview contract covering master secret, OMS communication and PLC protection
 * status. It shares its first two property names with IOverviewPluginUmacViewModel but does not
 * inherit from it.
 */
using System.Collections.Generic;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal interface IOverviewPluginViewModel
    {
        IPropertyAdapter MasterSecretStatusPropertyAdapter { get;}

        IPropertyAdapter OmsCommunicationStatusPropertyAdapter { get;}

        IPropertyAdapter PlcProtectionStatusPropertyAdapter { get;}
    }
}
