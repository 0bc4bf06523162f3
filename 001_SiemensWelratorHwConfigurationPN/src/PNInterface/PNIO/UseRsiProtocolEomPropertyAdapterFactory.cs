/*
 * Answers the openness object model's queries for the controller interface's RSI setting. The only
 * name it lists is OpennessConstants.UseRsiProtocolName. Asking for that name builds an adapter
 * whose getter, setter and input check all go to the component. Any other name yields null.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// Offers a controller interface's "use RSI protocol" setting as one bool property of the openness object
    /// model; its value and check come from the component.
    /// </summary>
    internal class UseRsiProtocolEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        private readonly ICoreObject m_InterfaceSubmodule;
        private readonly IUseRsiProtocolEomPropertyAdapterComponent m_Component;

        public UseRsiProtocolEomPropertyAdapterFactory(ICoreObject interfaceSubmodule, IUseRsiProtocolEomPropertyAdapterComponent component)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
            m_Component = component ?? throw new ArgumentNullException(nameof(component));
        }

        public override IList<string> GetAllPropertyAdapterNames()
        {
            return new List<string> { OpennessConstants.UseRsiProtocolName };
        }

        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            // The string comparison is ordinal and case-sensitive, so a name that differs only in
            // casing gets no adapter.
            if (name != OpennessConstants.UseRsiProtocolName)
            {
                return null;
            }
            // Each call builds a new adapter. Reads and writes pass through the component's
            // handlers, and the component's ValidateInputValue decides which input values are
            // accepted before a set.
            return CreatePropertyAdapter(m_InterfaceSubmodule, m_InterfaceSubmodule.GetConfigObject(), OpennessConstants.UseRsiProtocolName,
                typeof(bool), adapter => m_Component.GetHandler(adapter), (adapter, value) => m_Component.SetHandler(adapter, value),
                false, OpennessConstants.PrioNumberUseRsiProtocol, false, null, m_Component.ValidateInputValue);
        }
    }
}
