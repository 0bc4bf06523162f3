using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// Interface for IDynamicCertificateConsistencyCheck.
    /// </summary>
    interface IDynamicCertificateConsistencyCheck
    {
        /// <summary>
        /// Constistency Check
        /// </summary>
        /// <param name="methodData"></param>
        void ConsistencyCheckDynamicCertificate(IMethodData methodData);
    }
}
