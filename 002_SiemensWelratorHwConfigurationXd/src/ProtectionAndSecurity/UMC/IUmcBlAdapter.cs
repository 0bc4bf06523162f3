/*
 * Gives the business-logic property adapter of one named user management setting, built over the
 * CPU common module the setting belongs to.
 */
using System.Collections.Generic;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IUmcBlAdapter
    {
        IPropertyAdapter GetPropertyAdapter( string propertyName, IConfigObject cpuCommonModule );
    }
}
