/*
 * Declares a CPU's access-control settings: business-logic property adapters by name, plus setters
 * for runtime access control and for legacy access control via access level.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    internal interface IAccessControlConfigurationManager
    {
        IDictionary<string, IPropertyAdapter> GetBLPropertyAdapters();

        void SetAccessControlAtRuntime(int value);

        void SetEnableLegacyAccessControlViaAccessLevel(bool value);
    }
}
