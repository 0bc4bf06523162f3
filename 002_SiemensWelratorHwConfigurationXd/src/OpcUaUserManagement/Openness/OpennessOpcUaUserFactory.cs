namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;

    /// <summary>
    /// Creates the users of an OPC UA submodule that the engineering interface (Openness) adds.
    /// </summary>
    internal class OpennessOpcUaUserFactory : IOpcUaUserFactory
    {
        private readonly IConfigBase m_OpcUaSubmodule;

        internal OpennessOpcUaUserFactory(IConfigBase opcUaSubmodule)
        {
            m_OpcUaSubmodule = opcUaSubmodule;
        }

        public IOpcUaUser Create()
        {
            return new OpennessOpcUaUser(m_OpcUaSubmodule);
        }
    }
}
