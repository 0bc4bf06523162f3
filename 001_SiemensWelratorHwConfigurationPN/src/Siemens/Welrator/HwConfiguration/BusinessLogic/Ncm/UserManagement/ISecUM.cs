namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UserManagement
{
    /// <summary>
    /// The user management service of the NCM security: encrypts and decrypts secrets (file passwords) with the key of
    /// the security level.
    /// </summary>
    public interface ISecUM
    {
        CryptReturnCode Encrypt(string plainText, out byte[] encrypted, SecurityLevel securityLevel);

        CryptReturnCode Decrypt<T>(byte[] encrypted, out T decrypted, SecurityLevel securityLevel);
    }
}
