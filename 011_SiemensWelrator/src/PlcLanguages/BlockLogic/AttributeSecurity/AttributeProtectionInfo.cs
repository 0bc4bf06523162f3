/*
 * Holds, without copying, the encryption mode, initialization vector, salt and password hash that
 * describe an attribute's protection, and returns them through the IKeyInfo properties.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.AttributeSecurity {
    internal class AttributeProtectionInfo : IKeyInfo {
        #region IKeyInfo members

        private readonly byte[] m_IvValue;
        private readonly byte[] m_Salt;
        private readonly byte[] m_PasswordHash;

        public AttributeProtectionInfo(EncryptionModes version, byte[] ivValue, byte[] salt, byte[] passwordHash) {
            Version = version;
            m_IvValue = ivValue;
            m_Salt = salt;
            m_PasswordHash = passwordHash;
        }

        public EncryptionModes Version { get; }

        public byte[] IvValue => m_IvValue;

        public byte[] Salt => m_Salt;

        /// <summary>
        /// The stored array is returned typed as a read-only collection; the implicit reference
        /// conversion makes no copy.
        /// </summary>
        public IReadOnlyCollection<byte> PasswordHash => m_PasswordHash;

        #endregion
    }
}
