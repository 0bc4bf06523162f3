namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// Resource keys and identifiers used when printing the address overview; the string values are
    /// lookup keys, so changing one breaks the matching text lookup.
    /// </summary>
    internal static class AddressOverviewPrintConstants
    {
        /// <summary>
        /// Text_Type
        /// </summary>
        public const string TypeName = "Text_Type";

        /// <summary>
        /// Text_AddrFrom
        /// </summary>
        public const string AddressFrom = "Text_AddrFrom";

        /// <summary>
        /// Text_AddrTo
        /// </summary>
        public const string AddressTo = "Text_AddrTo";

        /// <summary>
        /// Text_Module
        /// </summary>
        public const string Module = "Text_Module";

        /// <summary>
        /// Text_PIP
        /// </summary>
        public const string Pip = "Text_PIP";

        /// <summary>
        /// Text_OB
        /// </summary>
        public const string Ob = "Text_OB";

        /// <summary>
        /// Text_Rack
        /// </summary>
        public const string Rack = "Text_Rack";

        /// <summary>
        /// Text_Slot
        /// </summary>
        public const string Slot = "Text_Slot";

        /// <summary>
        /// Text_OverviewOfAddresses
        /// </summary>
        public const string OverviewOfAddresses = "Text_OverviewOfAddresses";

        /// <summary>
        /// first Column, InPuts Row
        /// </summary>
        public const string InputsText = "Inputs";

        /// <summary>
        /// first Column, Gaps Row
        /// </summary>
        public const string AddressGapsText = "AddressGaps";

        /// <summary>
        /// first Column, Outputs Row
        /// </summary>
        public const string OutputsText = "Outputs";

        /// <summary>
        /// Slot status
        /// </summary>
        public const string SlotStatusText = "SlotStatus";

        /// <summary>
        /// Overview_Table
        /// </summary>
        public const string OverviewTable = "Overview_Table";

        /// <summary>
        /// Text_IO_Addresses_Overview
        /// </summary>
        public const string IoAddressOverview = "Text_IO_Addresses_Overview";

        /// <summary>
        /// sec_Addresses
        /// </summary>
        public const string SecAddresses = "sec_Addresses";

        /// <summary>
        /// Text_Inputs
        /// </summary>
        public const string InputsId = "Text_Inputs";

        /// <summary>
        /// Text_AddressGaps
        /// </summary>
        public const string AddressGapsId = "Text_AddressGaps";

        /// <summary>
        /// Text_Outputs
        /// </summary>
        public const string OutputsId = "Text_Outputs";

        /// <summary>
        /// Text_Slot
        /// </summary>
        public const string SlotStatusId = "Text_Slot";

        /// <summary>
        /// PrintActionItem
        /// </summary>
        public const string PrintActionItem = "PrintActionItem";

        /// <summary>
        /// PrintSection
        /// </summary>
        public const string PrintSection = "PrintSection";

        /// <summary>
        /// AnchorId
        /// </summary>
        public const string AnchorId = "AnchorId";

        /// <summary>
        /// ProcessPrintAnchor
        /// </summary>
        public const string ProcessPrintAnchor = "ProcessPrintAnchor";

        /// <summary>
        /// AddressesOverviewMenu_Print
        /// </summary>
        public const string AddressOverviewMenuAnchorId = "AddressesOverviewMenu_Print";

        /// <summary>
        /// Text_DeviceName
        /// </summary>
        public const string DeviceName = "Text_DeviceName";
      
        /// <summary>
        /// Text_Size
        /// </summary>
        public const string Size = "Text_Size";

        /// <summary>
        /// Text_DeviceNumber
        /// </summary>
        public const string DeviceNumber = "Text_DeviceNumber";

        /// <summary>
        /// Text_SystemName
        /// </summary>
        public const string SystemName = "Text_SystemName";

        /// <summary>
        /// IDevice subtype
        /// </summary>
        public const string IdeviceSubttype = "Internal.Virtual.PnSubmodule";

        /// <summary>
        /// Profinet Pn type
        /// </summary>
        public const string PnPnSubtype = "Internal.Virtual.PnSubmodule.PnPn";

      
    }
}
