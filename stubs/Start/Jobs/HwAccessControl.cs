// Stand-in for the host framework: the modules framework's access control configuration service, which the security
// pages of a CPU read its access control settings through. Here the settings are the CPU common module's attributes of
// the same names (not set: off); it reads and writes them and signs no one in.
using System.Collections.Generic;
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
        /// <summary>The access control settings of a CPU.</summary>
        static readonly string[] s_Properties = { "AccessControlAtRuntime", "EnableLegacyAccessControlViaAccessLevel" };

        public IAccessControlConfigCommandHandler Create(ICoreObject cpuCommon) => new Handler(cpuCommon);

        sealed class Handler : IAccessControlConfigCommandHandler
        {
            readonly ICoreObject m_CpuCommon;

            internal Handler(ICoreObject cpuCommon)
            {
                m_CpuCommon = cpuCommon;
            }

            public IDictionary<string, IPropertyAdapter> GetProperties()
            {
                IConfigObject configObject = m_CpuCommon.GetConfigObject();
                var properties = new Dictionary<string, IPropertyAdapter>();
                foreach (string property in s_Properties)
                {
                    properties[property] = new ThinPropertyAdapter(configObject, m_CpuCommon)
                    {
                        PropertyName = property,
                        PropertyType = typeof(bool),
                        GetHandler = adapter => configObject.AttributeAccess.GetAnyAttribute(property, new AttributeAccessCode(), false),
                        SetHandler = (adapter, value) => configObject.AttributeAccess.SetAnyAttribute(property, (bool)value)
                    };
                }
                return properties;
            }
        }
    }
}
