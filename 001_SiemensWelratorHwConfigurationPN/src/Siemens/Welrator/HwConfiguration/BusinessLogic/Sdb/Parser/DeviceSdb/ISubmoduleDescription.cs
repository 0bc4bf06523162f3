namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>A submodule of a slot of a device's configuration record: its subslot number and its bytes.</summary>
    public interface ISubmoduleDescription
    {
        int Sub_Slot_Nr { get; }

        byte[] GetCompleteDataBlock();
    }
}
