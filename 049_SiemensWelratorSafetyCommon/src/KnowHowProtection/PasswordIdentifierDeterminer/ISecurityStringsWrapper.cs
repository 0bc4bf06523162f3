namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    /// <summary>
    /// The built-in security strings as the know-how protection uses them (its callers dispose it after each use): the
    /// password for an identifier, the special password check and the password hash. Its implementer holds the hidden
    /// strings and is not in the build.
    /// </summary>
    public interface ISecurityStringsWrapper : System.IDisposable
    {
        System.Security.SecureString GetKnowHowProtectionPassword(int passwordIdentifier);

        bool CheckSpecialPassword(System.Security.SecureString password);

        byte[] ComputeHash(System.Security.SecureString password);
    }
}
