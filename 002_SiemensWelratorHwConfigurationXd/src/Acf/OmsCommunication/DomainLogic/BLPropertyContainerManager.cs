/*
 * Builds the requested OMS communication property adapters for one CPU common module. A fresh
 * communication role is created from the module and wrapped in an adapter factory together with
 * the module's core object. The container then asks that factory for each name.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// Class to get IPropertyAdapter for OmsCommunication
    /// </summary>
    internal class BLPropertyContainerManager : IBLPropertyContainerManager
    {
        /// <summary>
        /// Method to create IPropertyAdapter based on propertyNames
        /// </summary>
        /// <param name="cpuCommonModule"></param>
        /// <param name="propertyNames"></param>
        public IDictionary<string, IPropertyAdapter> GetPropertyAdapters(IConfigBase cpuCommonModule, IEnumerable<string> propertyNames)
        {
            IRoleFactory<IOMSCommunicationRole> roleFactory = new OMSCommunicationRoleFactory(cpuCommonModule);
            var communicationRole = roleFactory.CreateRole();

            IOmsCommunicationPropertyContainer container = new OmsCommunicationPropertyContainer(new OmsCommunicationAdapterFactory(cpuCommonModule.CoreObject, communicationRole));

            // Names the factory does not recognise are left out of the returned dictionary, so
            // callers must check for missing keys.
            return container.GetConfigPropertyAdapters(propertyNames);

        }
    }
}
