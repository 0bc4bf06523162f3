using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess 
{
    /// <summary>
    /// Interface for IDynamicClientsSerializer
    /// </summary>
    interface IDynamicClientsSerializer
    {

        /// <summary>
        /// Serialize method for serializing Dynamic Cert data
        /// </summary>
        /// <param name="certificateAddOns"></param>
        /// <returns></returns>
        CoreBlob Serialize(IDynamicCertificateAddOns certificateAddOns);

        /// <summary>
        /// Deserialize method for deserializing Dynamic Cert data
        /// </summary>
        /// <param name="opcUaStream"></param>
        /// <returns></returns>
        IDynamicCertificateAddOns Deserialize(CoreBlob opcUaStream);
    }
}
