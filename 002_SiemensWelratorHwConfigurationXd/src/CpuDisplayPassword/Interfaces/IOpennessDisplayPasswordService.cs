using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces
{
    /// <summary>
    /// Sets the display password of a CPU through the openness interface.
    /// </summary>
    internal interface IOpennessDisplayPasswordService
    {
        void SetPassword(SecureString secureStringPassword);

        bool IsDisplayPasswordSupported();
    }
}
