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
    /// This class represents a Profinet IO controller within the central logical structure.
    /// </summary>
    public class CentralPnioController : PnioController
    {
        /// <summary>
        /// Four module-level bands; unlike the DNN port submodule there is no GHP alarm entry.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.Process,
                    AlarmCategoryTypeId.Module
                },
                {
                    MessageBandType.Diagnostics,
                    AlarmCategoryTypeId.ModuleDiagnostics
                },
                {
                    MessageBandType.UpdateDiagnosticsState,
                    AlarmCategoryTypeId.ModuleUpdateDiagnosticsState
                },
                {
                    MessageBandType.HardwareInterruptTriggerState,
                    AlarmCategoryTypeId.ModuleProcTriggerState
                },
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
        public CentralPnioController(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Validates the owner container only after the base constructor has run with it.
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
            // Same fixed text list as the DNN port submodule.
            return 6;
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }

        /// <summary>
        /// Internal overloaded version to get the connected I/O system to a device.
        /// </summary>
        /// <param name="redundant"></param>
        public override int GetConnectedIoSystemId(bool redundant)
        {
            // Stays -1 when there is no master system node or it has no associated component.
            int iRet = -1;
            // The id comes from the component behind the master system node, not from this
            // controller.
            INodeBaseInfo moduleInfo = GetMasterSystemNode();

            if (moduleInfo != null)
            {
                Siemens.Welrator.Rse.Interfaces.Adapter.IComponent moduleComp = moduleInfo.AssociatedComponent;
                if (moduleComp != null)
                    iRet = moduleComp.GetSystemId(redundant);
            }
            return iRet;
        }
    }
}
