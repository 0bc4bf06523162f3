// Stand-in for the host framework: the modules framework's command handler of a CPU's protection access, which the security
// wizard's legacy access page reads the protection through. Here the protection is the CPU common module's attributes of the
// same names (not set: full access, not fail-safe, no password configured); the protection access container holds them all.
// It saves nothing: saving an access level or a password, or resetting one, is refused.
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Start.Jobs
{
    sealed class HwProtectionAccess : IProtectionAccessCommandHandler
    {
        const string ProtectionAccessContainer = "ProtectionAccessContainer";

        /// <summary>The protection of a CPU, with the value a property not set reads as.</summary>
        static readonly Dictionary<string, object> s_Protection = new Dictionary<string, object>
        {
            ["AccessLevel"] = 1u,
            ["IsFailSafe"] = false,
            ["IsFullAccessPasswordConfigured"] = false,
            ["IsFullAccessFailSafePasswordConfigured"] = false,
            ["IsReadAccessPasswordConfigured"] = false,
            ["IsHmiAccessPasswordConfigured"] = false,
        };

        public IPropertyContainer GetProperties(ICoreObject cpuCommon, IList<string> propertyNames)
        {
            IConfigObject configObject = cpuCommon.GetConfigObject();
            var properties = new ConfigPropertyContainer();
            foreach (string name in propertyNames)
            {
                if (name == ProtectionAccessContainer)
                {
                    var protection = new Container(configObject, cpuCommon) { PropertyName = name, PropertyType = typeof(IPropertyContainer) };
                    foreach (string property in s_Protection.Keys)
                    {
                        protection.Protection.AddPropertyAdapter(property, Attribute(configObject, property));
                    }
                    protection.GetHandler = adapter => protection;
                    properties.AddPropertyAdapter(name, protection);
                }
                else if (s_Protection.ContainsKey(name))
                {
                    properties.AddPropertyAdapter(name, Attribute(configObject, name));
                }
            }
            return properties;
        }

        public bool SaveProtectionAccessPassword(ICoreObject cpuCommon, PlusProtectionAccessLevel protectionLevel, SecureString password) => false;

        public bool ResetProtectionAccessPassword(ICoreObject cpuCommon, PlusProtectionAccessLevel protectionLevel) => false;

        public bool SaveProtectionAccessLevel(ICoreObject cpuCommon, PlusProtectionAccessLevel accessLevel) => false;

        /// <summary>The adapter of the protection's property, over the attribute of its name.</summary>
        static IPropertyAdapter Attribute(IConfigObject configObject, string property)
        {
            return new ThinPropertyAdapter(configObject, configObject.CoreObject)
            {
                PropertyName = property,
                PropertyType = s_Protection[property].GetType(),
                GetHandler = adapter => configObject.AttributeAccess.GetAnyAttribute(property, new AttributeAccessCode(), s_Protection[property]),
                SetHandler = (adapter, value) => configObject.AttributeAccess.SetAnyAttribute(property, value)
            };
        }

        /// <summary>The protection access container: an adapter whose value is the container of the protection's properties.</summary>
        sealed class Container : ThinPropertyAdapter, IPropertyContainer
        {
            internal Container(IConfigObject configObject, ICoreObject cpuCommon)
                : base(configObject, cpuCommon)
            {
            }

            internal ConfigPropertyContainer Protection { get; } = new ConfigPropertyContainer();

            event System.EventHandler IPropertyContainer.ObjectChanged
            {
                add { Protection.ObjectChanged += value; }
                remove { Protection.ObjectChanged -= value; }
            }

            IList<string> IPropertyContainer.Properties => Protection.Properties;

            public IPropertyAdapter this[string name] => Protection[name];
        }
    }
}
