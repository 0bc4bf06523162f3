namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>An address block of a device SDB: the slot and subslot it belongs to and the offset of its parameter data block (0: none).</summary>
    public interface IAdrBlock
    {
        int Slot { get; }

        int Subslot { get; }

        uint ParaDS_Offset { get; }
    }
}
