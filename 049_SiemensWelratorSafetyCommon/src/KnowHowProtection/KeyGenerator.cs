using System;
using System.Linq;
using System.Security;
using System.Security.Permissions;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.CoTabExchange;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Security;
using ISecurityStringsWrapper = global::Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer.ISecurityStringsWrapper;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    ///     Generates a CoreKey
    /// </summary>
    [PermissionSet(SecurityAction.LinkDemand, Unrestricted = true)]
    internal class KeyGenerator : IKeyGenerator
    {
        #region IKeyGenerator Members

        public ICoreKey GenerateKey(IFCompileUnit fCompileUnit, SecureString password)
        {
            // The stored password is Base64 text; invalid text throws FormatException before any
            // check runs.
            var storedHash = Convert.FromBase64String(fCompileUnit.Password);

            this.CheckPassword(password, storedHash);

            IFCoreKey keyObject = new ClassicKeyNativeWrapper();

            // The key is derived from the stored hash, not from the entered password, so the check
            // above is the only thing tying the password to the key.
            keyObject.Generate(storedHash);

            return new CoreKey(keyObject);
        }

        #endregion

        private void CheckPassword(SecureString password, byte[] passwordHash)
        {
            // Check key for emptiness and if it is special password for generating system libraries.
            // If somebody tries to use generate a built-in variant of password for block with password.
            if (CheckSpecialPassword(password))
            {
                var currentPasswordHash = this.ComputeHash(password);

                // If current password is wrong 
                if (currentPasswordHash.Length != passwordHash.Length || !currentPasswordHash.SequenceEqual(passwordHash))
                {
                    throw new KnowHowProtectionException("Cannot generate key - wrong or empty password");
                }
            }
        }

        private static bool CheckSpecialPassword(SecureString password)
        {
            // Each check uses a new wrapper, which is disposed right after the call.
            using (ISecurityStringsWrapper securityStringsObject = new SecurityStringsWrapper())
            {
                return securityStringsObject.CheckSpecialPassword(password);
            }
        }

        private byte[] ComputeHash(SecureString password)
        {
            using (ISecurityStringsWrapper securityStringsObject = new SecurityStringsWrapper())
            {
                return securityStringsObject.ComputeHash(password);
            }
        }
    }
}
