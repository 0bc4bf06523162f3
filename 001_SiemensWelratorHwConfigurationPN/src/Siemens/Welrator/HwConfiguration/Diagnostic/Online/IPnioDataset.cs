namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>Reads and writes datasets (data records) of a device's modules over PROFINET IO.</summary>
    public interface IPnioDataset
    {
        /// <summary>Reads the dataset of the slot and subslot into the buffer; 0 on success, else the error code.</summary>
        int ReadRaw(int slot, int subslot, int index, byte[] buffer, ref long returnCode);

        /// <summary>Writes the data to the dataset of the slot and subslot; 0 on success, else the error code.</summary>
        int WriteRaw(int slot, int subslot, int index, byte[] data, out byte[] buffer);
    }
}
