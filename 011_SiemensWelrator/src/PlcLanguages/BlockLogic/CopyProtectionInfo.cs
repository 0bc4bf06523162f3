using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Key data of a block's copy protection with a password binding: mode, initialization vector,
    /// salt and (once bound) the password hash, kept in the block's CopyProtection* expando attributes.
    /// </summary>
    internal class CopyProtectionInfo : IKeyInfo
    {
        private readonly byte[] m_PasswordHash;

        /// <summary>
        /// Key data for a new binding: no password hash yet, so any password makes its key.
        /// </summary>
        public CopyProtectionInfo(EncryptionModes version, byte[] ivValue, byte[] salt)
            : this(version, ivValue, salt, null)
        {
        }

        private CopyProtectionInfo(EncryptionModes version, byte[] ivValue, byte[] salt, byte[] passwordHash)
        {
            Version = version;
            IvValue = ivValue;
            Salt = salt;
            m_PasswordHash = passwordHash;
        }

        /// <summary>
        /// The key data stored with the block's binding; a missing attribute gives null.
        /// </summary>
        public static CopyProtectionInfo CreateFromBlock(IBlock block)
        {
            if (block is null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            return new CopyProtectionInfo(CopyProtectionHelper.CopyProtectionEncryptionMode,
                FromBase64(block.GetExpandoBlockAttribute("CopyProtectionIV")),
                FromBase64(block.GetExpandoBlockAttribute("CopyProtectionSalt")),
                FromBase64(block.GetExpandoBlockAttribute("CopyProtectionPassword")));
        }

        public EncryptionModes Version { get; }

        public byte[] IvValue { get; }

        public byte[] Salt { get; }

        public IReadOnlyCollection<byte> PasswordHash
        {
            get { return m_PasswordHash; }
        }

        private static byte[] FromBase64(object value)
        {
            string text = value as string;
            return string.IsNullOrEmpty(text) ? null : Convert.FromBase64String(text);
        }
    }
}
