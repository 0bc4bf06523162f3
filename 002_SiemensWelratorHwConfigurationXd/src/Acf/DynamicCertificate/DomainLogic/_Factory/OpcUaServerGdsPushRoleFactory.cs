/*
 * Supplies the OPC UA GDS push role: it keeps the CPU-common submodule passed in and, on each
 * CreateRole call through IRoleFactory, wraps it in a new OpcUaServerGdsPushRole, which looks up
 * its attribute starting from that submodule.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic._Factory
{
    class OpcUaServerGdsPushRoleFactory : IRoleFactory<IOpcUaServerGdsPushRole>
    {
        private readonly IConfigObject m_CpuCommonModule;

        /// <summary>
        /// To instantiate the OpcUaServerGdsPushRoleFactory object
        /// </summary>
        /// <param name="cpuCommonModule"></param>
        internal OpcUaServerGdsPushRoleFactory(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        /// <summary>
        /// To create OpcUaServerGdsPushRole 
        /// </summary>
        /// <returns></returns>
        IOpcUaServerGdsPushRole IRoleFactory<IOpcUaServerGdsPushRole>.CreateRole()
        {
            // A new role is built per call, and a null submodule is passed on unchanged.
            return new OpcUaServerGdsPushRole(m_CpuCommonModule);
        }
    }
}
