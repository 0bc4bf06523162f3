namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Contract to read and write data sets.
    /// </summary>
    internal interface IDatasetReaderWriter
    {
        /// <summary>
        /// Reads the data set
        /// </summary>
        /// <param name="dataSet">The dataset that should be read</param>
        /// <returns>0 if sucessfull</returns>
        int Read(ref IDataSet dataSet);

        /// <summary>
        /// Writes the data set.
        /// </summary>
        /// <param name="dataSet">The dataset that should be written.</param>
        /// <returns>0 if sucessfull</returns>
        int Write(ref IDataSet dataSet);
    }
}
