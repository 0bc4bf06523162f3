namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>
    /// A parameter data record of a device SDB's parameter data block: its record number and length and its
    /// data without the record header.
    /// </summary>
    public interface IDataset
    {
        uint ParaDS_Nr { get; }

        int ParaDS_Len { get; }

        /// <summary>The record's data, without its header.</summary>
        byte[] GetDatasetNetto();

        /// <summary>The record with its header.</summary>
        byte[] GetCompleteDataBlock();
    }
}
