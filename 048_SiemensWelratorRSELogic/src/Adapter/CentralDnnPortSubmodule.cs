using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    /// <summary>
    /// A central submodule in a DNN-CPU
    /// This is an internal ProfiNET interface which has to be
    /// reprensented in the hardware tree.
    /// </summary>
    public class CentralDnnPortSubmodule : CentralDnnModule
    {
        /// <summary>
        /// Adds diagnostics, diagnostics state, trigger state and GHP alarm bands to the plain
        /// module mapping of the base class.
        /// </summary>
        static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {MessageBandType.Process, AlarmCategoryTypeId.Module},
                {MessageBandType.Diagnostics, AlarmCategoryTypeId.ModuleDiagnostics},
                {MessageBandType.UpdateDiagnosticsState, AlarmCategoryTypeId.ModuleUpdateDiagnosticsState},
                {MessageBandType.HardwareInterruptTriggerState, AlarmCategoryTypeId.ModuleProcTriggerState},
                {MessageBandType.GHP_Alarm, AlarmCategoryTypeId.ModuleGhpAlarm},
            };
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="adapterType">the adapter type which constructs this object</param>
        /// <param name="station">the station</param>
        /// <param name="nodeBaseInfo">node base info of the device/module which has configured </param>
        /// <param name="container">a backreference to the owner module container</param>
        /// <param name="serviceProvider">service provider</param>
        public CentralDnnPortSubmodule(
            AdapterType adapterType,
            IStation station,
            INodeBaseInfo nodeBaseInfo,
            IModuleContainer container, 
            IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // This check runs only after the base constructor has already used the container; it
            // rejects a null owner but cannot stop the base constructor from seeing it.
            if (container == null)
                throw new ArgumentNullException("container");
        }

        /// <summary>
        /// Returns the diagnostics text ID.
        /// </summary>
        /// <remarks>
        /// We have to return a text with a placeholder. Otherwise it does not compile.
        /// Since bit numbers are 0 till 7 (limitation of my STL4 module) all texts with a bit number placeholder
        /// shouldn't be used.
        /// </remarks>
        public override int GetNormalTextListId()
        {
            // Same fixed text list as the central PNIO controller; see the remarks on texts with
            // bit placeholders.
            return 6;
        }

        /// <summary>
        /// These are the following link types
        /// CLINK_CPU_INT   Eingebauter Profinet Anschluss an CPU
        /// CLINK_IE_INT    Ext. Profinet-Anschluss an CPU baugruppenintern
        /// </summary>
        /// <value>IE interface</value>
        public override CLinkInfos ClassicLinkInterfaces
        {
            // Always reported as the internal IE link, never the built-in CPU link type.
            get { return CLinkInfos.CLINK_IE_INT; }
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }

        /// <summary>
        /// This is used for a detail instance.
        /// </summary>
        /// <returns>the channels of the module</returns>
        public override int GetChannelCount()
        {
            // Always one channel, independent of the configured module.
            return 1;
        }

        /// <summary>
        /// Returns the address infos of the connected IO-Controller.
        /// </summary>
        /// <returns></returns>
        public ComponentInfoBaseGetAddressReturnValue GetMasterSystemAddressInfo()
        {
            // Calls the base explicitly, so it stays correct even if a subclass overrides the
            // address info.
            return base.GetAddressInfo();
        }
    }
}
