namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// A dataset (data record) of a module: the slot, the dataset's index and its bytes.
    /// </summary>
    internal class DataSet : IDataSet
    {
        public int SlotNumber { get; set; }

        public int DatasetIndex { get; set; }

        public byte[] Dataset { get; set; }
    }
}
