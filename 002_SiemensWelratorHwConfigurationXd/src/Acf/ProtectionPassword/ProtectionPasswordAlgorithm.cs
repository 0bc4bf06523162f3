/*
 * Produces the protection password digest for a classic PLC from settings read once from a
 * password role. The constructor captures the salt, the CPU key, the algorithm version and whether
 * the extended hash is added, and the read-only properties expose these values.
 * GetEncryptedPassword uses CsiInterop with those settings when a CPU key exists. Otherwise it
 * falls back to a local SHA-1 digest, optionally strengthened with PBKDF2 parameters from the
 * role's PcIndent value.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;
using System.Security.Cryptography;
using Siemens.Welrator.HwConfiguration.Basics.CsiInterop;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    internal class ProtectionPasswordAlgorithm : IProtectionPasswordAlgorithm
    {
        private readonly bool m_AddHash;
        private readonly bool m_HashedPassword;
        private readonly int m_AlgorithmVersion;
        private readonly byte[] m_key;
        private readonly byte[] m_Salt;
        private readonly IProtectionPasswordRole m_ProtectionPasswordRole;

        internal ProtectionPasswordAlgorithm(IProtectionPasswordRole passwordRole)
        {
            if (passwordRole == null)
                throw new ArgumentNullException(nameof(passwordRole));

            this.m_ProtectionPasswordRole = passwordRole;
            // The extended hash is added only for CPUs that cannot take a digest without the
            // extension.
            this.m_AddHash = !passwordRole.IsPasswordDigestWithoutExtentionCapable();
            this.m_Salt = passwordRole.GetSaltValue();
            this.m_key = passwordRole.GetCpuKey(OmsKeyType.ClassicPlcSaltedHash);
            // An empty salt is stored as null, and CsiInterop then receives that null.
            if (m_Salt.Length == 0)
            {
                m_Salt = null;
            }
            // Fixed to true for every instance and passed unchanged to CsiInterop.
            this.m_HashedPassword = true;
            this.m_AlgorithmVersion = passwordRole.GetAlgorithmVersion();
        }

        bool IProtectionPasswordAlgorithm.AddHash
        {
            get { return this.m_AddHash; }
        }

        bool IProtectionPasswordAlgorithm.HashedPassword
        {
            get { return this.m_HashedPassword; }
        }

        int IProtectionPasswordAlgorithm.AlgorithmVersion
        {
            get { return this.m_AlgorithmVersion; }
        }

        byte[] IProtectionPasswordAlgorithm.Key
        {
            get { return this.m_key; }
        }

        byte[] IProtectionPasswordAlgorithm.Salt
        {
            get { return this.m_Salt; }
        }

        byte[] IProtectionPasswordAlgorithm.GetEncryptedPassword(string passwordValue)
        {
            if (m_key == null)
            {
                // This branch runs only when there is no key, so the salted option is always
                // requested here.
                return GetPasswordHash(passwordValue, m_key == null);
            }
            else
            {
                // The characters are copied into a SecureString for CsiInterop. A null or empty
                // password yields an empty SecureString, and it is disposed after the digest is
                // computed.
                using (SecureString passwordBytes = new SecureString())
                {
                    if (!String.IsNullOrEmpty(passwordValue))
                    {
                        foreach (char c in passwordValue)
                            passwordBytes.AppendChar(c);
                    }

                    using (CsiInterop csiInterop = new CsiInterop(m_key, true))
                    {
                        csiInterop.AddHash = (this.m_AddHash);
                        csiInterop.HashedPassword = this.m_HashedPassword;
                        csiInterop.AlgorithmVersion = (uint)this.m_AlgorithmVersion;
                        return csiInterop.CalculatePasswordDigest(passwordBytes, m_Salt);
                    }
                }
            }
        }

        /// <summary>
        /// A null password is hashed as the empty string. The salted path applies only to non-empty
        /// passwords with a valid PcIdent: PBKDF2 with its salt and rounds derives DerivedBytesLen
        /// bytes, and their Base64 text, encoded as UTF-8, becomes the SHA-1 input. Otherwise the
        /// UTF-8 password bytes are hashed directly, so the result is always 20 bytes.
        /// </summary>
        private byte[] GetPasswordHash(string password, bool useSaltedHash = false)
        {
            if (password == null)
            {
                password = string.Empty;
            }
            var encodedPassword = System.Text.Encoding.UTF8.GetBytes(password);
            if (useSaltedHash && encodedPassword.Length != 0)
            {
                var pcIndent = new PcIdent(this.m_ProtectionPasswordRole.PcIndent);
                if (pcIndent.IsValid())
                {
                    using (var rfc2898DeriveBytes = new Rfc2898DeriveBytes(encodedPassword, pcIndent.Salt, pcIndent.Rounds))
                    {
                        string encoded_password = Convert.ToBase64String(rfc2898DeriveBytes.GetBytes(pcIndent.DerivedBytesLen));
                        encodedPassword = System.Text.Encoding.UTF8.GetBytes(encoded_password);
                    }
                }
            }

            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(encodedPassword);
            }
        }
    }
}
