using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess 
{
    /// <summary>
    /// Interface for dynamic cert addon
    /// </summary>
    interface IDynamicCertificateAddOns
    {
        /// <summary>
        /// Get the count for dynamic cert addons
        /// </summary>
        int Count
        {
            // Number of folders held, as seen through DynamicCertificateAddOn.
            get;
        }

        /// <summary>
        /// Get the dynamic cert addons
        /// </summary>
        IEnumerable<IDynamicCertificateFolder> DynamicCertificateAddOn
        {
            // The certificate folders held by this add-on set.
            get;
        }

        /// <summary>
        /// Methods to add new addon data and return success status
        /// </summary>
        /// <param name="dynamicCertificateData"></param>
        /// <returns></returns>
        bool AddNewAddonData(IDynamicCertificateFolder dynamicCertificateData);

        /// <summary>
        /// Methods to remove a dynamic cert folder data
        /// </summary>
        /// <param name="dynamicCertificateData"></param>
        /// <returns></returns>
        bool RemoveAddOnData(IDynamicCertificateFolder dynamicCertificateData);

        /// <summary>
        /// Methods to Update Dynamic Cert Folder Data
        /// </summary>
        /// <param name="dynamicCertificateData"></param>
        /// <returns></returns>
        bool UpdateAddOnData(IDynamicCertificateFolder dynamicCertificateData);

        /// <summary>
        /// Get the ParamsIdent
        /// </summary>
        byte[] ParamsIdent
        {
            // Identification bytes returned alongside the folder data; an array reference is
            // returned, not a value.
            get;
        }

    }
}
