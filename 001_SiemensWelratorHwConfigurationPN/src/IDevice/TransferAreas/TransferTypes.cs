namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>
    /// The kind of a transfer area of a gateway (a PN/PN coupler or an I-device): which way its data go and,
    /// for GSD couplers, the module layout it stands for. Stored in the area's TransferType attribute; an area
    /// without the attribute is of an unknown kind.
    /// </summary>
    public enum TransferTypes : uint
    {
        Input = 1,
        Output = 2,
        InputOutput = 3,
        OutputInput = 4,
        Input2byte = 5,
        BinaryData = 6,
        MasterMaster = 7,
        MasterSlave = 8,
        SlaveMaster = 9,
        SlaveSlave = 10,
        Module_0x60000C = 11,
        Module_0x0C000006 = 12,
        Module_0x0100cc_0x00cc00 = 13,
        Module_0x0100cc_0x00cc00_Mixed = 14,
        Module_0x01000100 = 15,
        Module_0x01000100_0x01000100_Modular = 16,
        Module_0x01000100_x0100_Modular = 17,
        Module_0x4000300 = 18,
        Module_0xB000000 = 19,
        Module_0xB000000_Mixed = 20,
        Module_0xB000100 = 21,
        Module_0xB000100_Mixed = 22,
        Unknown = 0x8000
    }
}
