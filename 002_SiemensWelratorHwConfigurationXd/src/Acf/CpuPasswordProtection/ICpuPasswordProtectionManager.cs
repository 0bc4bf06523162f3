using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CpuPasswordProtection
{
    /// <summary>
    /// Reads and sets a module's password protection: whether it is on, the password and its key.
    /// </summary>
    internal interface ICpuPasswordProtectionManager
    {
        bool ReadPasswordProtectionEnabled(IConfigBase module);

        bool SetPasswordProtectionEnabled(IConfigBase module, bool value);

        string ReadProtectionPassword(IConfigBase module);

        bool RenewProtectionPassword(IConfigBase module);

        bool SetProtectionPassword(IConfigBase module, string newPassword);

        string ReadProtectionPasswordKey(IConfigBase module);
    }
}
