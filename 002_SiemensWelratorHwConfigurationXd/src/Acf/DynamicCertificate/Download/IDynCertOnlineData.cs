using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Download 
{
    /// <summary>
    /// Interface for Dynamic Certificate Online Data.
    /// </summary>
    internal interface IDynCertOnlineData
    {
        /// <summary>
        /// Get the online folder data
        /// </summary>
        IEnumerable<DynCertOnlineFolder> OnlineFolderData
        {
            // Folders as read back from the device, used to compare against the offline
            // configuration.
            get;
        }

    }
}
