using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// Interface for DynamicCertificatePropertyContainers.
    /// </summary>
    interface IDynamicCertificatePropertyContainers : IPropertyAdapter
    {
        /// <summary>
        /// Add the dynamic certificate property Folder.
        /// </summary>
        /// <param name="dynamicCertificateFolder">IDynamicCertificateFolder</param>
        /// <returns></returns>
        bool AddDynamicCertificateFolder(IDynamicCertificateFolder dynamicCertificateFolder);

        /// <summary>
        /// Delete the dynamic certificate property Folder
        /// </summary>
        /// <param name="propertyContainer">IPropertyContainer</param>
        /// <returns></returns>
        bool DeleteDynamicCertificateFolder(IPropertyContainer propertyContainer);
   
    }
}
