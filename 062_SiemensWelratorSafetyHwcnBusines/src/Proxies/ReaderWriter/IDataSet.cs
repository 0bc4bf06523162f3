namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Represents base class for datasets
    /// This class contains the generic properties
    /// for a dataset
    /// </summary>
    internal interface IDataSet
    {
        /// <summary>
        /// Gets or sets the slot number.
        /// </summary>
        /// <value>
        /// The slot number.
        /// </value>
        int SlotNumber { get; set; }

        /// <summary>
        /// Gets or sets the index of the dataset .
        /// </summary>
        /// <value>
        /// The index of the dataset.
        /// </value>
        int DatasetIndex { get; set; }

        /// <summary>
        /// Gets or sets the dataset.
        /// </summary>
        /// <value>
        /// The dataset.
        /// </value>
        byte[] Dataset { get; set; }
    }
}
