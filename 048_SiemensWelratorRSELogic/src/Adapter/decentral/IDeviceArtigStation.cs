using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Validation;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Class representing adapter for PN stations like the ET 200S.
    /// </summary>
    public class IDeviceArtigStation : ModuleContainer
    {
        #region private static fields

        /// <summary>
        /// A station reports only station faults; channel-level types come from its modules.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.DiagnosticsMessage,    AlarmCategoryTypeId.StationFaults }
            }; 
        }

        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        #endregion

        #region private fields
        private bool m_xGSDMLInit;
        private bool m_xIsGSDML;        //indicating that we are using GSD Ausgabetexte
        /// <summary>
        /// Stays in its Init() state unless IsFirstChildGSDML finds an additional text list id of 0
        /// or more.
        /// </summary>
        private ABN m_aBN;              //contains references to any available GSDML device diagnostic information.
        #endregion

        #region private methods

        /// <summary>
        /// Check if the first child has GSD Ausgabetexte
        /// </summary>
        /// <returns>true if GSD Ausgabetexte is available</returns>
        private bool IsFirstChildGSDML()
        {
            bool ret;
            int additonalTextListId;
            IComponent child1 = null;
            // The additional text list comes from the first child if that child has an adapter,
            // and from the base otherwise.
            if (ComponentInfo != null && ComponentInfo.Children != null && ComponentInfo.Children.Count > 0)
            {
                child1 = ComponentInfo.Children[0].AssociatedComponent;
                if (child1 != null)
                {
                    additonalTextListId = child1.GetAdditonalTextListId();
                }
                else
                {
                    additonalTextListId = base.GetAdditonalTextListId();
                }
            }
            else
            {
                additonalTextListId = base.GetAdditonalTextListId();
            }
            if (additonalTextListId >= 0)
            {
                ret = true;
                // child1 may be null here when the id came from the base; SetHashEntryABN then
                // leaves m_aBN unchanged.
                SetHashEntryABN(additonalTextListId, child1);
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        private void SetHashEntryABN(int iAdditonalTextListId, IComponent child1)
        {
            if (child1 != null && child1.ComponentInfo != null && child1.ComponentInfo.NodeBase != null)
            {
                m_aBN = child1.ComponentInfo.NodeBase.GetABN(iAdditonalTextListId);
            }
        }
        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public IDeviceArtigStation(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo,  IServiceProvider serviceProvider) :base(adapterType ,station , nodeBaseInfo , serviceProvider)
        {
            m_xGSDMLInit = false;
            m_aBN.Init();
        }

        #endregion

        #region overrides

        /// <summary>
        /// Test if the GSD information should be returned
        /// </summary>
        public override bool IsGSDML()
        {
            // Evaluated lazily on first call and cached, because the children may not yet be
            // attached when the constructor runs.
            if (!m_xGSDMLInit)
            {
                m_xIsGSDML = IsFirstChildGSDML();
                m_xGSDMLInit = true;
            }
            return m_xIsGSDML;
        }

        /// <summary>
        /// Returns the value of the enumeration (<see cref="Siemens.Welrator.Rse.Interfaces.Adapter.TBGTTyp"/>)
        /// corresponding to the kind of components in this container.
        /// </summary>
        /// <returns>Return type of components in ast</returns>
        public override TBGTTyp GetBGTTyp()
        {
            return TBGTTyp.ValIoDevice;
        }

        /// <summary>
        /// Returns the textlist-id for controller without channel errors for this module.
        /// </summary>
        /// <returns>id</returns>
        public override int GetNormalTextListId()
        {
            int ret = base.GetNormalTextListId();
            // Mirrors IDeviceArtigHead: with no additional text list, the result is 8 when flat
            // and 6 otherwise.
            if (GetAdditonalTextListId() < 0)
            {
                if (IsSDiagPNIOChannelErrorsFlat())
                {
                    ret = 8;
                }
                else
                {
                    ret = 6;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the id to the texts file containing texts for additional identification code
        /// of the hardware module. For GSD devices, this file contains the name of the diagnose profile. 
        /// No additional mapping is applied for GSD id-numbers.
        /// </summary>
        /// <returns>The id of additional texts.</returns>
        public override int GetAdditonalTextListId()
        {
            int ret;
            // Reads m_xIsGSDML directly. Before IsGSDML() has been called it is still false, so
            // the base id is returned.
            if (m_xIsGSDML && ComponentInfo != null && ComponentInfo.Children != null && ComponentInfo.Children.Count > 0)
            {
                IComponent child1 = ComponentInfo.Children[0].AssociatedComponent;
                if (child1 != null)
                {
                    ret = child1.GetAdditonalTextListId();
                }
                else
                {
                    ret = base.GetAdditonalTextListId();
                }
            }
            else
            {
                ret = base.GetAdditonalTextListId();
            }
            return ret;
        }

        /// <summary>
        /// Returns the id to the texts file containing texts for additional identification code
        /// of the hardware module. For GSD devices, this file contains the name of the diagnose profile. 
        /// No additional mapping is applied for GSD texts files.
        /// </summary>
        /// <returns>The id of additional texts.</returns>
        public override string GetAdditonalTextListName()
        {
            string ret;
            IComponent child1 = null;
            if (m_xIsGSDML && ComponentInfo != null && ComponentInfo.Children != null && ComponentInfo.Children.Count > 0)
            {
                child1 = ComponentInfo.Children[0].AssociatedComponent;
            }
            if (child1 != null)
            {
                ret = child1.GetAdditonalTextListName();
            }
            else
            {
                ret = base.GetAdditonalTextListName();
            }
            return ret;
        }

        /// <summary>
        /// Returns the parameter to use for the CFD_INITIALIZE_STATION call
        /// </summary>
        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            return SlaveAlarmModes.AlarmModePnIo;
        }

        /// <summary>
        /// Returns the id of the subsystem relevant for this station. For stations this is
        /// the systemId of the associated subsystem.
        /// </summary>
        /// <param name="redundant">True if the station is part of an redundant system.</param>
        /// <returns>The systemId of the subsystem of this station.</returns>
        public override int GetSystemId(bool redundant)
        {
            int ret;
            if (!redundant)
            {
                // Assumes the parent is non-null; a parent that is not an IoSystem throws.
                IoSystem ioSys = ComponentInfo.Parent.AssociatedComponent as IoSystem;
                if (ioSys != null)
                {
                    ret = ioSys.GetSystemId(redundant);
                }
                else
                {
                    throw new RseException("Unexpected behaviour. Component is not a IOSystem.");
                }
            }
            else    //redundant station
            {
                // Redundant stations have no single subsystem id, so -1 is returned.
                ret = -1;
            }
            return ret;
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                return s_SupportedMessageTypes;
            }
        }

        /// <summary>
        /// Returns the base peripheral address of the IO device.
        /// </summary>
        /// <returns>Peripheral address.</returns>
        public ComponentInfoBaseGetAddressReturnValue GetBaseAddressInfo()
        {
            // Exposes the base address without any override applied by derived logic.
            return base.GetAddressInfo();
        }

        public override ABN GetGSDABN()
        {
            return m_aBN;
        }
        #endregion
    }
}
