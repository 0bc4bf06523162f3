namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    using System;
    using Siemens.Welrator.Rse.Interfaces;
    using Siemens.Welrator.Rse.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
    using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
    using Siemens.Welrator.Rse.Interfaces.StlStructures;
    using Siemens.Welrator.RSE.Interfaces.Adapter;

    using Siemens.Welrator.Rse.Logic.Adapter;
    using Siemens.Welrator.Rse;

    /// <summary>
    /// This class is the generator for the distributed I-Slave.
    /// </summary>
    public class DpSlaveOfPseudoISlave : DpSlave
    {
        #region Construction

        /// <summary>
        /// Constructor of class DpSlaveOfPseudoISlave
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="serviceProvider"></param>
        public DpSlaveOfPseudoISlave(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }
        #endregion Construction

        #region IComponent Members

        /// <summary>
        /// A pseudo I-slave counts as central periphery rather than distributed.
        /// </summary>
        public override Peripherie GetPeripherie()
        {
            return Peripherie.Central;
        }

        /// <summary>
        /// Gets the Alarm mode of this slave.
        /// </summary>
        /// <returns></returns>
        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            // None is the empty flag, so the result equals ByAssemblyAndRepair alone;
            // DpSlave.IsDPV0 on this slave therefore should report false.
            return SlaveAlarmModes.None | SlaveAlarmModes.ByAssemblyAndRepair; // Slavealarms
        }
        #endregion
    }
}
