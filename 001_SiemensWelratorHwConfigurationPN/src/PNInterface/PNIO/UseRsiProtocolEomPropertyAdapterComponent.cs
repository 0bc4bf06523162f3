using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// The "use RSI protocol" check box of a controller interface in the openness object model: it reads and
    /// writes the interface's PnIoUseRsiProtocol attribute, and lets it be switched on only where the interface
    /// supports the protocol.
    /// </summary>
    internal class UseRsiProtocolEomPropertyAdapterComponent : IUseRsiProtocolEomPropertyAdapterComponent
    {
        private readonly ICoreObject m_InterfaceSubmodule;
        private readonly UseRsiProtocolBLWrapper m_BLWrapper;

        public UseRsiProtocolEomPropertyAdapterComponent(ICoreObject interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
            m_BLWrapper = new UseRsiProtocolBLWrapper(interfaceSubmodule.GetConfigObject());
        }

        public object GetHandler(IPropertyAdapter propertyAdapter)
        {
            return m_BLWrapper.GetUseRsiProtocol();
        }

        public void SetHandler(IPropertyAdapter propertyAdapter, object propertyValue)
        {
            m_BLWrapper.SetUseRsiProtocol(propertyValue);
        }

        public bool ValidateInputValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (!(inputValue is bool))
            {
                return false;
            }
            // Switching off is always allowed; switching on only where the interface supports the protocol.
            return !(bool)inputValue || m_InterfaceSubmodule.GetConfigObject().HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>().IsUseRsiProtocolSupported(m_InterfaceSubmodule);
        }
    }
}
