using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// DynamicCertificateClientHandler interface 
    /// </summary>
    internal interface IDynamicCertificateClientHandler
    {
        /// <summary>
        /// Create dynamicCertificate folder
        /// </summary>
        /// <param name="id">Id of Opc Ua client</param>
        /// <param name="folderName">Name of The folder corrospponding to Opc Ua client</param>
        /// <returns>IDynamicCertificateFolder if successful else null</returns>
        IDynamicCertificateFolder Create(uint id,string folderName);

        /// <summary>
        /// Read dynamic cert folder.
        /// </summary>
        /// <returns>IDynamicCertificateAddOns</returns>
        IDynamicCertificateAddOns Read();

        /// <summary>
        /// Update the cert folder.
        /// </summary>
        /// <param name="guid">Guid of dynamic cert folder</param>
        /// <param name="id">id of corrosponding opc ua client</param>
        /// <param name="folderName">Name of the folder to edit</param>
        /// <returns></returns>
        bool Update(Guid guid, uint id, string folderName);

        /// <summary>
        /// Delete the DynamicCertificate Folder
        /// </summary>
        /// <param name="guid">Guid of corrosponding folder to be deleted</param>
        /// <returns></returns>
        bool Delete(Guid guid);

        /// <summary>
        /// Function to get and upload latest configuration to CpuSpottingService.
        /// </summary>
        /// <param name="addOns">Dynamic Certificate AddOn</param>
        /// <returns></returns>
        bool UploadClientConfiguration(IDynamicCertificateAddOns addOns);
    }
}
