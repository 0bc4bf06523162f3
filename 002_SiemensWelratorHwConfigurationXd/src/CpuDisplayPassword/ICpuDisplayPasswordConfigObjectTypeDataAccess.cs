/*
 * Type-level counterpart that exposes only the password encryption algorithm version, as an int.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    internal interface ICpuDisplayPasswordConfigObjectTypeDataAccess
    {
        int DisplayPasswordEncryptionAlgorithmVersion { get; }
    }
}
