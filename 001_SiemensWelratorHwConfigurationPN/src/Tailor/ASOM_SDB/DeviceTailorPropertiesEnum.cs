namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB
{
    /// <summary>
    /// Corresponds to the enumeration of device tailor properties in consideration of the offset (array in QRD7/PD-client-ASOM/SDB.c),
    /// i.e. devTailProps[pVeridrDataAdjust->devTailorPropsIdx + dcpASOM_SDB_DEVICE_MODE] => devTailProps[pVeridrDataAdjust->devTailorPropsIdx + eDevicePorperty.DeviceMode]
    /// </summary>
    public enum DeviceTailorPropertiesEnum : byte
    {
        /// <summary>
        /// The value is added to the device tailor index in the tailoring data, so each member must
        /// match its position there.
        /// </summary>
        DeviceMode = 0, // dcpASOM_SDB_DEVICE_MODE
        NameOfStation = 1, // dcpASOM_SDB_DEVICE_NAME_OF_STATION
        IPv4Suite = 2, // dcpASOM_SDB_DEVICE_IPNoS_IPV4
        /// <summary>
        /// This entry has no offset added, as its own comment states.
        /// </summary>
        PDSyncData = 3, // dcpASOM_SDB_DEVICE_PDSYCDATA - no offset, because ASOM_SDB_DEVICE_PDSYCDATA (GDM3V)

        PDInterfaceMrpDataAdjust = 4, // dcpASOM_SDB_DEVICE_INTERF_MRP_ADJ_VERID
        PDInterfaceMrpDataCheck = 5, // dcpASOM_SDB_DEVICE_INTERFC_MRP_CHK_VERID

        TailorPDIRFrameData = 6, // dcpASOM_SDB_DEVICE_PDIRFRAMEDATA 
        PnEnableAddressTailoring = IPv4Suite, // the decentral device sets the address tailoring flag under this name

        /// <summary>
        /// 255 marks that no tailoring data is present, not an index.
        /// </summary>
        Empty = 255 // dcpASOM_SDB_TAILOR_NON -> no SDB info
    }

    /// <summary>
    /// Corresponds to enumeration to access members in PdMasterTailorDataStruct. There is no additional offset related to this struct.
    /// </summary>
    internal enum PdMasterTailorDataStructEnum
    {
        /// <summary>
        /// Positions of the fields in the master tailor data; no offset is added here.
        /// </summary>
        DeviceTailorProperties = 0,
        DeviceGroup = 1,
        NumberOfPortTailorInfos = 2,
        __EnumCount = 3,

        /// <summary>
        /// 255 marks that the entry is not used.
        /// </summary>
        Empty = 255
    }

    /// <summary>
    /// Corresponds to the enumeration of port masters in consideration of the offset (array in QRD7/PD-client-ASOM/SDB.c), i.e.
    /// pMasterLocalInfoOffset->portTailorPropsIdx + dcpASOM_SDB_PORT_PEER_MODE => pMasterLocalInfoOffset->portTailorPropsIdx + ePortMasterData.PeerModeBit1 ...
    /// </summary>
    public enum PortMasterTailorDataEnum : byte
    {
        /// <summary>
        /// Offsets added to the port master index; they must follow the field order in the
        /// tailoring data.
        /// </summary>
        LocalSlotNumber = 0, // as defined in ASOM_SDB_MASTER_LOCAL_SLOTNR
        LocalSubslotNumber = 1, // as defined in ASOM_SDB_MASTER_LOCAL_SUBSLOTNR
        /// <summary>
        /// Holds the index where the port's PortTailorPropertiesEnum values start, not a value of
        /// its own.
        /// </summary>
        PortTailorProperties = 2, // not an enum value of ASOM_SDB, because it is the offset/index to find the port tailor values identified by following enumeration PortTailorPropertiesEnum

        PeerStationNumber = 3, // as defined in ASOM_SDB_MASTER_PEER_STATIONNR
        PeerSlotNumber = 4, // as defined in ASOM_SDB_MASTER_PEER_SLOTNR
        PeerSubslotNumber = 5, // as defined in ASOM_SDB_MASTER_PEER_SUBSLOTNR
        __EnumCount = 6,

        /// <summary>
        /// 255 marks that no tailoring data is present.
        /// </summary>
        Empty = 255 // no SDB info
    }

    /// <summary>
    /// Corresponds to the enumeration of port tailor properties in consideration of the offset in ePortMasterData (array in QRD7/PD-client-ASOM/SDB.c), i.e.
    /// portTailProps[pVeridrDataAdjust->portTailorPropsIdx + dcpASOM_SDB_PORT_PEER_MODE] => portTailProps[pVeridrDataAdjust->portTailorPropsIdx + ePortTailorPropertiesEnum.PeerModeBit1]
    /// </summary>
    public enum PortTailorPropertiesEnum : byte
    {
        /// <summary>
        /// Offsets added to the port tailor index that PortTailorProperties points to.
        /// </summary>
        PeerModeBit1 = 0,
        PeerModeBit2 = 1,
        NameOfPortCoding = 2,
        TailorRedPort = 3,
        TailorPDPortMrpDataAdjust = 4,
        TailorMrpData = TailorPDPortMrpDataAdjust,

        /// <summary>
        /// 255 marks that the entry is not used.
        /// </summary>
        Empty = 255
    }
}
