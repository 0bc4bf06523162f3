/*
 * Resolves openness property adapters for the syslog certificate settings by name. The
 * auto-accept-client name is the only one recognised. For it, each call takes the CPU's child at
 * position 5 and builds a role over that child with the auto-accept factory. It then asks the
 * business-logic adapter for the same name and wraps the result in an openness adapter tied to the
 * CPU. Nothing is cached, so every call builds a new chain.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness
{
    /// <summary>
    /// The openness adapters of the system-logging certificate settings of a CPU, by name: the auto-accept
    /// client flag (over the business-logic adapter of the CPU common module, element at position 5).
    /// </summary>
    internal class SysLogCertiticateEomAdapterFactory : ISysLogCertiticateEomAdapterFactory
    {
        private readonly IConfigObject m_CpuObject;

        internal SysLogCertiticateEomAdapterFactory(IConfigObject cpuObject)
        {
            m_CpuObject = cpuObject;
        }

        IPropertyAdapter ISysLogCertiticateEomAdapterFactory.GetPropertyAdapter(string name)
        {
            // Any other name, null included, yields null rather than an exception, so callers must
            // check the result.
            if (name != SysLogConstants.SysLogAutoAcceptClient)
            {
                return null;
            }
            // The role and the business-logic adapter both work on this child, while the openness
            // adapter below is given the CPU object itself.
            IConfigObject cpuCommonObject = NavigationUtilities.GetElementByPositionNumber(m_CpuObject, 5);
            IRoleFactory<ISysLogAutoAcceptClientRole> roleFactory = new SysLogAutoAcceptClientFactory(cpuCommonObject);
            // The role is created fresh here, and the business-logic adapter is asked for the same
            // name that passed the check above.
            IPropertyAdapter blAdapter = new SysLogAutoAcceptPropertyAdapter(roleFactory.CreateRole(), cpuCommonObject).GetPropertyAdapter(name);
            ISysLogOpnnessAdapter opennessAdapter = new SysLogOpennesAutoAcceptClientAdapter(blAdapter, m_CpuObject);
            return opennessAdapter.GetSysLogOpnsAdapter();
        }

        IEnumerable<String> ISysLogCertiticateEomAdapterFactory.GetAllPropertyAdapterNames()
        {
            // Must list exactly the names GetPropertyAdapter accepts; a name listed here without a
            // branch above would enumerate to null.
            return new[] { SysLogConstants.SysLogAutoAcceptClient };
        }
    }
}
