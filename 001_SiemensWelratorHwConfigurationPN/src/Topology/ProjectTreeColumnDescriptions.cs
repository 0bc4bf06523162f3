/*
 * Gathers the string ids of the online columns of the topology table, each value equal to its
 * identifier. A column can therefore be found by id or by name with the same text. The declaration
 * order here does not set the order of the columns in the table.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    /// <summary>Ids of the online columns of the topology table the compare service fills (each name is its value).</summary>
    internal static class ProjectTreeColumnDescriptions
    {
        /// <summary>
        /// CableData and Interconnection have no Partner-prefixed twin, while most other ids come
        /// in pairs, such as Device with PartnerDevice and Port with PartnerPort.
        /// </summary>
        public const string Column_TopoTable_OnlineObject_CableData = "Column_TopoTable_OnlineObject_CableData";
        public const string Column_TopoTable_OnlineObject_Device = "Column_TopoTable_OnlineObject_Device";
        public const string Column_TopoTable_OnlineObject_DevicePort = "Column_TopoTable_OnlineObject_DevicePort";
        public const string Column_TopoTable_OnlineObject_IPAddress = "Column_TopoTable_OnlineObject_IPAddress";
        public const string Column_TopoTable_OnlineObject_Interconnection = "Column_TopoTable_OnlineObject_Interconnection";
        public const string Column_TopoTable_OnlineObject_OrderNumber = "Column_TopoTable_OnlineObject_OrderNumber";
        /// <summary>
        /// PartnerDeviceName has no unprefixed counterpart; every id here is distinct, so two
        /// columns can't share one.
        /// </summary>
        public const string Column_TopoTable_OnlineObject_PartnerDevice = "Column_TopoTable_OnlineObject_PartnerDevice";
        public const string Column_TopoTable_OnlineObject_PartnerDeviceName = "Column_TopoTable_OnlineObject_PartnerDeviceName";
        public const string Column_TopoTable_OnlineObject_PartnerIPAddress = "Column_TopoTable_OnlineObject_PartnerIPAddress";
        public const string Column_TopoTable_OnlineObject_PartnerOrderNumber = "Column_TopoTable_OnlineObject_PartnerOrderNumber";
        public const string Column_TopoTable_OnlineObject_PartnerPort = "Column_TopoTable_OnlineObject_PartnerPort";
        public const string Column_TopoTable_OnlineObject_PartnerType = "Column_TopoTable_OnlineObject_PartnerType";
        public const string Column_TopoTable_OnlineObject_Port = "Column_TopoTable_OnlineObject_Port";
        public const string Column_TopoTable_OnlineObject_Type = "Column_TopoTable_OnlineObject_Type";
    }
}
