/*
 * Gives the property adapter for a named access control property of a CPU common module's
 * configuration object, so it can be bound to the editor.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    internal interface IAccessControlConfigBLAdapter
    {
        IPropertyAdapter GetPropertyAdapter(string propertyName, IConfigObject cpuCommonModule);
    }
}
