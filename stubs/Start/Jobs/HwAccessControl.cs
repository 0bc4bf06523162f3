// Stand-in for the host framework: the modules framework's access control configuration service, which the security
// pages of a CPU read its access control settings through. Here the settings are the CPU common module's attributes of
// the same names (not set: off); it reads and writes them and signs no one in.
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Start.Jobs
{
    sealed class HwAccessControl : IAccessControlConfigCommandHandlerFactory
    {
        /// <summary>The access control settings of a CPU, with the value a setting not set reads as (access control at runtime is
        /// a number, as the part's own adapter of it reads it: 0 off).</summary>
        static readonly Dictionary<string, object> s_Properties = new Dictionary<string, object>
        {
            ["AccessControlAtRuntime"] = 0,
            ["EnableLegacyAccessControlViaAccessLevel"] = false,
        };

        public IAccessControlConfigCommandHandler Create(ICoreObject cpuCommon) => new Handler(cpuCommon);

        sealed class Handler : IAccessControlConfigCommandHandler
        {
            readonly ICoreObject m_CpuCommon;

            internal Handler(ICoreObject cpuCommon)
            {
                m_CpuCommon = cpuCommon;
            }

            public IDictionary<string, IPropertyAdapter> GetProperties() => Adapters(m_CpuCommon, s_Properties);
        }

        /// <summary>An adapter a setting over the CPU common module's attribute of the same name, the default its value when not set.</summary>
        internal static IDictionary<string, IPropertyAdapter> Adapters(ICoreObject cpuCommon, IDictionary<string, object> settings)
        {
            IConfigObject configObject = cpuCommon.GetConfigObject();
            var properties = new Dictionary<string, IPropertyAdapter>();
            foreach (KeyValuePair<string, object> property in settings)
            {
                properties[property.Key] = new ThinPropertyAdapter(configObject, cpuCommon)
                {
                    PropertyName = property.Key,
                    PropertyType = property.Value.GetType(),
                    GetHandler = adapter => configObject.AttributeAccess.GetAnyAttribute(property.Key, new AttributeAccessCode(), property.Value),
                    SetHandler = (adapter, value) => configObject.AttributeAccess.SetAnyAttribute(property.Key, Convert.ChangeType(value, property.Value.GetType(), CultureInfo.InvariantCulture))
                };
            }
            return properties;
        }
    }
}
