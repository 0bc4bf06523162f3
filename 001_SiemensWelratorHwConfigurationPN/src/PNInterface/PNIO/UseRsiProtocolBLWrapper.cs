namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// Whether a controller interface uses the RSI protocol (the PnIoUseRsiProtocol attribute), as its
    /// property page shows and sets it.
    /// </summary>
    internal class UseRsiProtocolBLWrapper
    {
        private const string s_UseRsiProtocolAttribute = "PnIoUseRsiProtocol";
        private readonly IConfigBase m_InterfaceSubmodule;

        public UseRsiProtocolBLWrapper(IConfigBase interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        public bool GetUseRsiProtocol()
        {
            return m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute(s_UseRsiProtocolAttribute, new AttributeAccessCode(), false);
        }

        public void SetUseRsiProtocol(object value)
        {
            m_InterfaceSubmodule.AttributeAccess.SetAnyAttribute(s_UseRsiProtocolAttribute, Convert.ToBoolean(value));
        }
    }
}
