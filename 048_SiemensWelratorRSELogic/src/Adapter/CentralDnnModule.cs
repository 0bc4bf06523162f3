/*
 * Declares the supported message types of a central DNN-CPU module configured as IO device. Its
 * table maps only the Process band to the Module alarm category, and the SupportedMessageTypes
 * override hands that table to DnnModule callers. Every other behaviour, including construction,
 * comes from DnnModule. CentralDnnPortSubmodule derives from this class and replaces the table
 * with its own larger one.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    /// <summary>
    /// Represents a central DNN-CPU which is configured as IO-Device.
    /// </summary>
    public class CentralDnnModule : DnnModule
    {
        /// <summary>
        /// Built once during type initialization and shared by every instance of this class.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        /// <summary>
        /// Holds a single entry, so any band other than Process has no mapping here.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            // A duplicate key in this initializer would throw during static initialization and
            // make the type unusable.
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.Process,
                    AlarmCategoryTypeId.Module
                }
            };
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="container"></param>
        /// <param name="serviceProvider"></param>
        public CentralDnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            // Hands out the same shared dictionary on every call, never a fresh copy.
            get { return s_SupportedMessageTypes; }
        }
    }
}
