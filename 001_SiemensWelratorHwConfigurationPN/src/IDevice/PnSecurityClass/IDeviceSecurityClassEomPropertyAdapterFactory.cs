/*
 * Gives the automation interface two boolean property adapters for an I-device interface's DCP
 * settings. A name is matched to its component in the container, and the adapter is built on the
 * interface submodule's config object. The component's handlers, enable flag and value check drive
 * that adapter.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
    /// <summary>
    /// The automation-interface property adapters of an I-device interface's security class 1 settings: DCP
    /// read-only and DCP synchronize, each read and written through its component.
    /// </summary>
    internal class IDeviceSecurityClassEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        /// <summary>
        /// The priority every adapter of this factory is created with.
        /// </summary>
        private const int s_PriorityNumber = 999;

        private readonly ICoreObject m_InterfaceSubmodule;
        private readonly PnSecurityClassEomPropertyAdapterComponentContainer m_Components;

        public IDeviceSecurityClassEomPropertyAdapterFactory(ICoreObject interfaceSubmodule, PnSecurityClassEomPropertyAdapterComponentContainer components)
        {
            m_InterfaceSubmodule = interfaceSubmodule;
            m_Components = components;
        }

        public override IList<string> GetAllPropertyAdapterNames()
        {
            return new List<string> { PnConstants.s_DCPEnableReadOnlyEomName, PnConstants.s_DCPSynchronizeActiveEomName };
        }

        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            // Any name other than the two listed, or a container that lacks the matching
            // component, gives null.
            IPnSecurityClassEomPropertyAdapterComponent component =
                name == PnConstants.s_DCPEnableReadOnlyEomName ? m_Components.DCPEnableReadOnlyEomPropertyAdapterComponent :
                name == PnConstants.s_DCPSynchronizeActiveEomName ? m_Components.DCPSynchronizeActiveEomPropertyAdapterComponent : null;
            if (component == null)
                return null;
            // The config object is taken from the interface submodule on each request, not when
            // the factory is constructed.
            IConfigBase configObject = m_InterfaceSubmodule.GetConfigObject();
            // The adapter is read-only exactly when the component is not enabled, and values set
            // on it are checked by the component's ValidateInputValue.
            return CreatePropertyAdapter(this, configObject, name, typeof(bool),
                component.GetHandler, component.SetHandler, !component.Enable, s_PriorityNumber,
                validateValueCallback: component.ValidateInputValue, enable: component.Enable);
        }
    }
}
