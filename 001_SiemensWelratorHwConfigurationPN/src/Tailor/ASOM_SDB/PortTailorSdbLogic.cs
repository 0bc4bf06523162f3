/*
 * Builds the PortMasterTailorData records for one port of a PROFINET interface, which
 * TailorSdbLogicBase.GetOfPortTailorInfos collects for every port into the PD master tailor data.
 * ToBlockDataWrapper looks at the port's partner ports and docking state and returns null, one
 * record, or one record per partner. GetSinglePortTailorInfo fills each record with local slot and
 * subslot, peer slot, subslot and station, and a packed property word from
 * GetPortTailorProperties. The flag block m_PortTailorProperties is shared across records and
 * refilled by InitTailorProperties before each packing. m_MRPPort is only set on the no-partner
 * path of ToBlockDataWrapper and is reused by InitTailorProperties when present.
 */
using System;

using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Model.DeviceItem;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB
{
    internal class PortTailorSdbLogic
    {
        /// <summary>
        /// Size of the boolean flag block and the count of bits packed by GetPortTailorProperties,
        /// which casts 0..4 to PortTailorPropertiesEnum, so those enum values must stay within
        /// 0..4.
        /// </summary>
        public const Int32 NumberOfPortTailorProperties = 5;

        #region Members
        private IConfigObject m_Port;
        private TailorSdbLogicBase m_TailorSdbLogicBase;
        /// <summary>
        /// Used only as an indexed flag store; BlockDataWrapper.ToByteArray accepts only ushort
        /// elements, so this block is never serialized directly.
        /// </summary>
        private BlockDataWrapper<PortTailorPropertiesEnum, Boolean> m_PortTailorProperties;

        // Only for optimization purpose
        private Boolean? m_MRPPort;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="tailorSdbLogicBase"></param>
        public PortTailorSdbLogic(IConfigBase port, TailorSdbLogicBase tailorSdbLogicBase)
        {
            // The cast throws InvalidCastException if the given port is not an IConfigObject.
            this.m_Port = (IConfigObject)port;
            this.m_TailorSdbLogicBase = tailorSdbLogicBase;
            this.m_PortTailorProperties = new BlockDataWrapper<PortTailorPropertiesEnum, Boolean>(NumberOfPortTailorProperties);
        }
        #endregion

        #region To BlockDataWrapper with all PortTailorInfos
        /// <summary>
        /// Represents the port in the given interface as <see cref="BlockDataWrapper"/>
        /// </summary>
        /// <param name="dockingPort"></param>
        /// <param name="isPnIoTailoringExtDefined"></param>
        /// <returns>The created <see cref="BlockDataWrapper"/> or null</returns>
        public List<BlockDataWrapper<PortMasterTailorDataEnum, UInt16>> ToBlockDataWrapper(ref bool dockingPort, bool isPnIoTailoringExtDefined)
        {
            IList<IConfigBase> partnerPorts = Common.Utility.GetPartnerPorts(this.m_Port);

            // Set before any early return so the caller, which filters docking ports itself, sees
            // the value even when null comes back.
            dockingPort = IsDockingPort(partnerPorts.Count);
            // A docking port without the PnIoTailoringExt attribute produces no record.
            if (dockingPort && !isPnIoTailoringExtDefined)
            {
                return null;    // nothing to tailor
            }

            var result = new List<BlockDataWrapper<PortMasterTailorDataEnum, UInt16>>();

            // A port with no partners gets a record only if MRP data adjust or programmable peer
            // applies; otherwise null is returned.
            if (partnerPorts.Count == 0)
            {
                // the port is a interface port
                var isProgrammablePeerEnabled = MachineTailorUtility.IsProgrammablePeerEnabled(this.m_Port.ConfigObject);
                // Cached here so the later InitTailorProperties call in this same flow does not
                // query the MRP state again.
                m_MRPPort = SdbUtility.HasPDPortMrpDataAdjust(this.m_Port.ConfigObject, this.m_TailorSdbLogicBase.InterfaceSubmodule.ConfigObject);

                if (this.m_MRPPort.Value == false && isProgrammablePeerEnabled == false)
                {
                    // skip the port
                    return null; // no peer port, MRP port not present, nothing to do
                }

                // With no partners IsDockingPort returns false, so the docking branch below is
                // skipped and the loop adds nothing: the result holds exactly this one record.
                result.Add(this.GetSinglePortTailorInfo(partnerPorts, dockingPort, isPnIoTailoringExtDefined));
            }

            // Non-short-circuit & gives the same result as && here. A docking port with three
            // partners yields one record whose peer fields stay 0xFFFF, because
            // GetSinglePortTailorInfo skips GetPeerData in this case.
            if (dockingPort & isPnIoTailoringExtDefined)
            {
                result.Add(this.GetSinglePortTailorInfo(partnerPorts, dockingPort, isPnIoTailoringExtDefined));
                return result;
            }

            // One entry per partner. Every entry is built from its own partner's data.
            foreach (IConfigBase port in partnerPorts)
            {
                // Each partner is wrapped in a one-element list because GetPeerData reads only
                // partnerPorts[0]; two partners give two records.
                result.Add(this.GetSinglePortTailorInfo(new List<IConfigBase> { port }, dockingPort, isPnIoTailoringExtDefined));
            }

            return result;
        }

        /// <summary>
        /// Gets the single port tailor info.
        /// </summary>
        /// <returns>The single port tailor info.</returns>
        private BlockDataWrapper<PortMasterTailorDataEnum, UInt16> GetSinglePortTailorInfo(IList<IConfigBase> partnerPorts, Boolean isDockingPort, Boolean isPnIoTailoringExtDefined)
        {
            // A fresh block per record, so records never share their ushort arrays.
            BlockDataWrapper<PortMasterTailorDataEnum, UInt16> result = new BlockDataWrapper<PortMasterTailorDataEnum, UInt16>((Int32)PortMasterTailorDataEnum.__EnumCount);

            result.SetBlockElement(PortMasterTailorDataEnum.LocalSlotNumber, (UInt16)this.m_Port.ConfigObject.GetSlotNumberOfPort(this.m_TailorSdbLogicBase.PnInterfaceType, false));
            result.SetBlockElement(PortMasterTailorDataEnum.LocalSubslotNumber, (UInt16)this.m_Port.AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), 0));
            // 0xFFFF remains in the peer fields whenever GetPeerData is skipped or finds no
            // partner.
            UInt16 peerSlotNumber = 0xFFFF;
            UInt16 peerSubslotNumber = 0xFFFF;
            UInt16 peerStationNumber = 0xFFFF;

            // True unless the port is docking with the extension defined; the same expression is
            // passed as the peer-config flag below.
            if (!isDockingPort || !isPnIoTailoringExtDefined)
            {
                // With an empty partner list (interface port path) GetPeerData changes nothing and
                // the 0xFFFF defaults are written.
                this.GetPeerData(partnerPorts, ref peerSlotNumber, ref peerSubslotNumber, ref peerStationNumber);
            }

            result.SetBlockElement(PortMasterTailorDataEnum.PeerSlotNumber, peerSlotNumber);
            result.SetBlockElement(PortMasterTailorDataEnum.PeerSubslotNumber, peerSubslotNumber);
            result.SetBlockElement(PortMasterTailorDataEnum.PeerStationNumber, peerStationNumber);

            // Packing reads the shared flag block right after refilling it, so the value reflects
            // this record's partners.
            result.SetBlockElement(PortMasterTailorDataEnum.PortTailorProperties, this.GetPortTailorProperties(partnerPorts, !isDockingPort || !isPnIoTailoringExtDefined));
            return result;
        }

        /// <summary>
        /// Gets the peer data.
        /// </summary>
        /// <param name="partnerPorts">The partner ports.</param>
        /// <param name="peerSlotNumber">The peer slot number.</param>
        /// <param name="peerSubslotNumber">The peer subslot number.</param>
        /// <param name="peerStationNumber">The peer station number.</param>
        private void GetPeerData(IList<IConfigBase> partnerPorts, ref UInt16 peerSlotNumber, ref UInt16 peerSubslotNumber, ref UInt16 peerStationNumber)
        {
            if (partnerPorts.Count > 0)
            {
                // Only the first partner is used; callers pass single-element lists except on the
                // docking path, where this method is not called.
                IConfigObject partnerInterface = ((IConfigObject)partnerPorts[0]).GetInterfaceOfPort();
                Boolean partnerInterfaceIsIDevice = partnerInterface.IsIDevice();
                // An IDevice partner is treated as a controller when it is this controller's own
                // interface, or the controller interface of this device interface.
                if (partnerInterfaceIsIDevice)
                {
                    switch (m_TailorSdbLogicBase.PnInterfaceType)
                    {
                        case BusinessLogic.Constants.AttributeValues.PnInterfaceType.PnInterfaceType_IoController:
                            if (this.m_TailorSdbLogicBase.InterfaceSubmodule.ConfigObject.Equals(partnerInterface))
                            {
                                partnerInterfaceIsIDevice = false;
                            }
                            break;
                        case BusinessLogic.Constants.AttributeValues.PnInterfaceType.PnInterfaceType_IoDevice:
                            if (this.m_TailorSdbLogicBase.InterfaceSubmodule.ConfigObject.GetControllerInterfaceOfDeviceInterface().Equals(partnerInterface.ConfigObject))
                            {
                                partnerInterfaceIsIDevice = false;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // The partner counts as controller only if it is a master and was not left flagged
                // as IDevice; the type also selects how its slot number is read.
                BusinessLogic.Constants.AttributeValues.PnInterfaceType partnerInterfaceType =
                    (DeviceItemType.IsMaster(partnerInterface) && !partnerInterfaceIsIDevice) ? BusinessLogic.Constants.AttributeValues.PnInterfaceType.PnInterfaceType_IoController : BusinessLogic.Constants.AttributeValues.PnInterfaceType.PnInterfaceType_IoDevice;

                IConfigObject partnerObject;

                if (partnerInterfaceType == BusinessLogic.Constants.AttributeValues.PnInterfaceType.PnInterfaceType_IoController)
                {
                    partnerObject = partnerInterface.GetIOController();
                }
                else
                {
                    partnerObject = NavigationUtilities.GetIODevice(partnerInterface, null);
                }

                peerSlotNumber = (UInt16)partnerPorts[0].GetSlotNumberOfPort(partnerInterfaceType, false);
                peerSubslotNumber = (UInt16)((IConfigObject)partnerPorts[0]).AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), 0);
                // The station number falls back to 0, not 0xFFFF, when no controller or device
                // object is found.
                peerStationNumber = (partnerObject != null) ? (UInt16)partnerObject.AttributeAccess.GetAnyAttribute("PnStationNumber", new AttributeAccessCode(), 0) : (UInt16)0;
            }
        }

        /// <summary>
        /// Gets the port tailor properties.
        /// </summary>
        /// <returns>The port tailor properties.</returns>
        private UInt16 GetPortTailorProperties(IList<IConfigBase> partnerPorts, Boolean isAlternativePeerConfig)
        {
            Int32 tailorProperties = 0;

            // Must run before the loop, since the loop reads the flags this call writes.
            this.InitTailorProperties(partnerPorts, isAlternativePeerConfig);

            for (Byte i = 0; i < NumberOfPortTailorProperties; i++)
            {
                // Each flag i is handed with its index and the width of 5 to SdbUtility.SetBit to
                // build the property word.
                SdbUtility.SetBit(ref tailorProperties, NumberOfPortTailorProperties, i, this.m_PortTailorProperties.GetBlockElement((PortTailorPropertiesEnum)i));
            }

            return (UInt16)tailorProperties;
        }

        /// <summary>
        /// initializes the tailor propertie required by the device
        /// </summary>
        public virtual void InitTailorProperties(IList<IConfigBase> partnerPorts, bool isAnyPeerConfig)
        {
            //Determines if programmable device mode of ports is enabled 
            bool peerModeBit1 = !(partnerPorts.Count > 0 && isAnyPeerConfig);

            // Both peer bits start true unless there are partners and a peer config applies.
            // Traces: one ordinary partner gives false/false, and an optional partner lifts bit 1
            // to true; no partners with programmable peer gives bit 1 false and bit 2 true; no
            // partners with only MRP gives true/true.
            bool peerModeBit2 = peerModeBit1;
            bool isOptionalDevice = false;

            if (partnerPorts.Count > 0)
            {
                foreach (var partnerPort in partnerPorts)
                {
                    // The first partner whose interface has the optional device enabled decides;
                    // that also enables TailorRedPort below.
                    if (MachineTailorUtility.IsOptionalDeviceEnabled(((IConfigObject)partnerPort).GetInterfaceOfPort()))
                    {
                        peerModeBit1 = true;
                        isOptionalDevice = true;
                        break;
                    }
                }
            }
            else if (MachineTailorUtility.IsProgrammablePeerEnabled(this.m_Port))
            {
                peerModeBit2 = true;
                peerModeBit1 = false;
            }

            this.m_PortTailorProperties.SetBlockElement(PortTailorPropertiesEnum.PeerModeBit1, peerModeBit1);
            this.m_PortTailorProperties.SetBlockElement(PortTailorPropertiesEnum.PeerModeBit2, peerModeBit2);


            Boolean nameOfPortCoding = false;
            // The Heads links of the port's object are checked with SdbUtility.IsModularCalratia;
            // a match turns on name-of-port coding.
            if (SdbUtility.IsModularCalratia(((IConfigObject)this.m_Port.ConfigObject).LinkAccess.GetLinkedObjects((int)Model.DeviceItemData.Heads, null)))
            {
                nameOfPortCoding = true;
            }
            this.m_PortTailorProperties.SetBlockElement(PortTailorPropertiesEnum.NameOfPortCoding, nameOfPortCoding);
            // Requires both an IRT top port and an optional partner device.
            this.m_PortTailorProperties.SetBlockElement(PortTailorPropertiesEnum.TailorRedPort, (this.IsRedPort(this.m_Port) && isOptionalDevice));
            // Uses the MRP state cached by ToBlockDataWrapper if it exists, otherwise queries it;
            // the flag is also gated by address tailoring.
            this.m_PortTailorProperties.SetBlockElement(PortTailorPropertiesEnum.TailorMrpData, ((this.m_MRPPort.HasValue) ? this.m_MRPPort.Value : SdbUtility.HasPDPortMrpDataAdjust(this.m_Port.ConfigObject, this.m_TailorSdbLogicBase.InterfaceSubmodule.ConfigObject)) && this.m_TailorSdbLogicBase.AddressTailoringEnabled);
        }
        #endregion

        #region Internal functions
        /// <summary>
        /// Determines whether the specified port is an IRT top port of the sync domain of the interface.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns>True if the specified port is an IRT top port of the sync domain, otherwise false.</returns>
        bool IsRedPort(IConfigObject port)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // PnPortNumber defaults to 0 if the attribute cannot be read.
            int portNumber = (int)port.AttributeAccess.GetAnyAttribute("PnPortNumber", accessCode, 0);

            var syncDomain = this.m_TailorSdbLogicBase.InterfaceSubmodule.GetSyncDomainOfInterface();
            var syncDomainAcf = (syncDomain != null) ? syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain : null;

            // No sync domain, or one without an AcfSyncDomain, means the port is not treated as a
            // red port.
            if (syncDomainAcf == null)
            {
                return false;
            }
            return syncDomainAcf.IsIrtTopPort(this.m_TailorSdbLogicBase.InterfaceSubmodule, portNumber);
        }

        /// <summary>
        /// Determines whether the port is a docking port.
        /// </summary>
        /// <param name="partnerPortCount">The partner port count.</param>
        /// <returns></returns>
        private Boolean IsDockingPort(Int32 partnerPortCount)
        {
            // Only a port with partners can be a docking port.
            if (partnerPortCount > 0)
            {
                var accessCode = new AttributeAccessCode();
                var isMultiConnectable = this.m_Port.AttributeAccess.GetAnyAttribute("PnIsMultipleConnectable", accessCode, false);
                // The enabled flag is read only when the port supports multiple connections and
                // that attribute was read successfully.
                if (isMultiConnectable == true && accessCode.IsOkay)
                {
                    return (bool)this.m_Port.AttributeAccess.GetAnyAttribute("PnIsMultipleConnectionEnabled", accessCode, false);
                }
            }

            return false;
        }

        #endregion
    }
}
