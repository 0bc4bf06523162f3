/*
 * Read and write access to a display submodule's password state: the password and its
 * confirmation, the protection flag, and a read-only algorithm version and password length.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    internal interface ICpuDisplayPasswordConfigObjectDataAccess
    {
        int DisplayPasswordEncryptionAlgorithmVersion { get; }

        string DisplayPassword { get; set; }

        string ConfirmDisplayPassword { get; set; }

        bool EnableDisplayProtection { get; set; }

        uint LengthDisplayPassword { get; }
    }
}
