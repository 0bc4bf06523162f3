using Siemens.Welrator.HwConfiguration.BasicsPure.Infra;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    /// <summary>
    /// Manages the protection algorithm lifecycle to help depending components adopt automatically to the latest algorithms.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "Acf project structure.")]
    internal interface IProtectionAlgorithmManager
    {
        /// <summary>
        /// Returns the encoded bytes of the given password.
        /// </summary>
        byte[] GetPassword(string passwordValue);

        void SetPassword(string attributeName, string passwordValue);

        /// <summary>
        /// Clears every stored password.
        /// </summary>
        void ResetAllPasswords();
    }
}
