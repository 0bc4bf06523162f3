namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    using System;
    using Siemens.Welrator.Rse.Interfaces;
    using Siemens.Welrator.Rse.Interfaces.Adapter;
    using Siemens.Welrator.RSE.Interfaces.Adapter;

    using Rse.Logic.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
    using Siemens.Welrator.Rse.Interfaces.StlStructures;

    /// <summary>
    /// Represents a module of a pseudo I-slave.
    /// </summary>
    public class DpDnnModuleOfPseudoISlave : DpDnnModule
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="adapterType">The adapter type.</param>
        /// <param name="station">The station.</param>
        /// <param name="nodeBaseInfo">The node base info.</param>
        /// <param name="container">The container.</param>
        /// <param name="serviceProvider">The service provider.</param>
        public DpDnnModuleOfPseudoISlave(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
        }

        #region IComponent Member

        /// <summary>
        /// Reported as central even though the module sits below a distributed slave, because the
        /// I-slave is a pseudo one.
        /// </summary>
        public override Peripherie GetPeripherie()
        {
            return Peripherie.Central;
        }

        /// <summary>
        /// Fixed channel count of 8, independent of the configured module.
        /// </summary>
        public override int GetChannelCount()
        {
            return 8;
        }

        #endregion
    }
}
