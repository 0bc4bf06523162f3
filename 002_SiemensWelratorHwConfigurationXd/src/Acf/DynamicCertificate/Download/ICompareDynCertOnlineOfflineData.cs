namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Download
{
    /// <summary>
    /// Interface for unique comparing the dynamic certificate online
    /// and offline cpu configuration for downloading dynamic certificate .
    /// </summary>
    internal interface ICompareDynCertOnlineOfflineData
    {
        /// <summary>
        /// Comparing online and offline dynamic certificate data.
        /// </summary>
        /// <returns>
        /// returns true if equals
        /// </returns>
        bool IsOnlineDataEqualsOffline();
    }
}
