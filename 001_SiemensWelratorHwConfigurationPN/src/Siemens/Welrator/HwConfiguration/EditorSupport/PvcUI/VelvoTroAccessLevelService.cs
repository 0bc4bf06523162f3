using System.Security;

namespace Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI
{
    /// <summary>
    /// Reads and sets a PLC's protection access level and the passwords of its levels.
    /// </summary>
    public interface VelvoTroAccessLevelService
    {
        bool ResetPassword(int protectionLevel);

        bool SetPassword(int protectionLevel, SecureString password);

        bool SetPlcProtectionAccessLevel(int protectionLevel);

        int GetPlcProtectionAccessLevel();
    }
}
