using System;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    /// <summary>
    /// This class represents a master system which is mapped to a submodule.
    /// This usually is the case when a PN-interface is switched in standard mode.
    /// In this case the PN-module is the master system (mind with the submodule id in the PDIR).
    /// </summary>
    public class CentralSubModuleMasterSystem : CentralMasterSystem,
        Siemens.Welrator.Rse.Interfaces.Adapter.IMasterSystem,
        Siemens.Welrator.Rse.Interfaces.Adapter.IModuleContainer,
        Siemens.Welrator.Rse.Interfaces.Adapter.IComponent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adapterType">device adapter type</param>
        /// <param name="station">reference to station</param>
        /// <param name="nodeBaseInfo">device node info base</param>
        /// <param name="serviceProvider">service provider</param>
        public CentralSubModuleMasterSystem(AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider) : 
            base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }
    }
}
