/*
 * Internal enum for certificate types, currently without members.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums
{
    internal enum As_CertificateType
    {

    }
}
