using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Logic.Adapter
{

    /// <summary>
    /// Implementation of an aggregated Central master system.
    /// </summary>
    public class CentralMasterSystem : IoSystem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="serviceProvider"></param>
        public CentralMasterSystem(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }

        /// <summary>
        /// One shared table serves every instance, since the supported categories do not depend on
        /// the configured node; callers must not modify it.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        /// <summary>
        /// Builds the table once during static initialization.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            // Only the process band is reported for a central master system, mapped to the plain
            // process category.
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.Process, 
                    AlarmCategoryTypeId.Process
                }
            };
        }
        /// <summary>
        /// Returns the BGT type (direct)
        /// </summary>
        /// <returns></returns>
        public override TBGTTyp GetBGTTyp()
        {
            // The BGT type is fixed and does not depend on the configuration.
            return TBGTTyp.BGT_PROFINET;
        }

        /// <summary>
        /// Returns the Slave Alarm Mode. Reviewed with reference implementation.
        /// </summary>
        /// <returns>see GetSlaveAlarmMode at slaves</returns>
        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            // The same mask as the central rack and the central I/O system, so slaves below all
            // three see the same alarm mode.
            return SlaveAlarmModes.MASTER_DEVICE_SIACT | SlaveAlarmModes.FOR_HARDWARE;
        }

        /// <summary>
        /// Returns the peripherie type GSD, only outside S7
        /// </summary>
        /// <returns></returns>
        public override Peripherie GetPeripherie()
        {
            // Starts from the base classification and only rewrites the external case.
            Peripherie per = base.GetPeripherie();
            // An external periphery is reported as DP; every other value passes through unchanged.
            if (per == Peripherie.PERIPHERIE_EXT)
            {
                per = Peripherie.PERIPHERIE_DP;
            }

            return per;
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            // The same instance is returned on every call.
            get { return s_SupportedMessageTypes; }
        }
    }
}
