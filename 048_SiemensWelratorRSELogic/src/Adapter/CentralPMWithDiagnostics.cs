/*
 * Gives a central power module with diagnostics its own table of supported message types. It is
 * wired into DnnModule the same way as CentralDnnModule. Besides the Process band, which goes to
 * the Module category, the table adds two power-module bands: PowerModuleDiagnostics and
 * PowerModuleUpdateDiagnosticsState. Each of these maps to the alarm category of the same name.
 * The constructor only forwards its arguments, so all other behaviour is inherited unchanged from
 * DnnModule.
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
    /// Represents a Power Module which supports diagnostics
    /// </summary>
    public class CentralPMWithDiagnostics: DnnModule
    {
        /// <summary>
        /// Created once when the type is first initialized and shared by all instances, so the
        /// table is identical for every power module.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        /// <summary>
        /// Holds three entries. A band missing from this table, such as the plain Diagnostics band
        /// used by other adapters, has no category for this module.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            // Duplicate keys here would make the Dictionary initializer throw during static
            // initialization.
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.Process,
                    AlarmCategoryTypeId.Module
                },
                {
                    MessageBandType.PowerModuleDiagnostics,
                    AlarmCategoryTypeId.PowerModuleDiagnostics
                },
                {
                    MessageBandType.PowerModuleUpdateDiagnosticsState,
                    AlarmCategoryTypeId.PowerModuleUpdateDiagnosticsState
                },
            };
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="container"></param>
        /// <param name="serviceProvider"></param>
        public CentralPMWithDiagnostics(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            // Returns the shared static table directly rather than building a new one per call.
            get { return s_SupportedMessageTypes; }
        }
    }
}
