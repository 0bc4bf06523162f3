namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>A submodule of a slot of a device's configuration record: its subslot number and its bytes.</summary>
    public interface ISubmoduleDescription
    {
        int Sub_Slot_Nr { get; }

        /// <summary>The ident number of the submodule.</summary>
        uint Submodule_Identnumber { get; }

        /// <summary>1 when the consumer discards the IOPS and IOCS of the submodule, else 0.</summary>
        int DiscardIOXS { get; }

        byte[] GetCompleteDataBlock();
    }
}
