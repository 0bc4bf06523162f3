using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    /// <summary>
    /// The consistency checks of a PLC's protection access (a service of the working context).
    /// </summary>
    internal interface IProtectionAccessCheckConsistencyService
    {
        /// <summary>Whether the CPU's protection passwords are still kept in compatibility mode (digests of an older algorithm).</summary>
        bool IsPasswordsInCompatibilityMode(IConfigObject cpu);
    }
}
