namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// DS-Service 0x55 - IuM0 - Startup of communication specific F-parameters
    /// </summary>
    /// <remarks>
    /// Used for routing scenario. 
    /// Describes the set of F-parameters that must be allocated by the F-CPU to the F-device after startup of the F-host (HSP0268).
    /// </remarks>
    internal interface IIuM0Proxy
    {
        /// <summary>
        /// Gets the index fo the Um0 Dataset.
        /// </summary>
        int IuM0DatasetIndex { get; }

        /// <summary>
        /// Gets the um0.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <returns>0 if sucessfull</returns>
        int GetIuM0(ref IDataSet dataSet);
    }
}
