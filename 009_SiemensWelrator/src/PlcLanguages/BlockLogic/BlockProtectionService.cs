using System;
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockCryptSession = Siemens.Welrator.PlcLanguages.BlockLogic.KnowHowProtection.BlockCryptSession;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Know-how protection of one block: makes the crypt session that protects, unlocks or unprotects
    /// it, and checks a password against it. Keys come from the know-how protection service, which
    /// gives a protected block's key only for the password whose hash is stored with the block.
    /// </summary>
    internal class BlockProtectionService : IBlockProtectionService
    {
        private readonly Block m_Block;
        private IProtectionService m_ProtectionService;

        internal BlockProtectionService(Block block)
        {
            m_Block = block ?? throw new ArgumentNullException(nameof(block));
        }

        /// <summary>
        /// The know-how protection service of the block's working context.
        /// </summary>
        internal IProtectionService ProtectionService
        {
            get
            {
                return m_ProtectionService ?? (m_ProtectionService =
                    ((IIECPLObject)m_Block).DlcLocater().LoadDlc<IProtectionService>(StringDefs.DlcServiceId.KnowHowProtectionService));
            }
        }

        /// <summary>
        /// An unprotected block gets a new key in <paramref name="encryptionMode"/>; a protected block
        /// gets its key regenerated from its stored key data (which carry the mode it was protected
        /// with). A session that holds no key tells why in its ErrorState. With
        /// <paramref name="checkPassword"/> a protected block must have a stored password hash that the
        /// password gives; without it the key is made from the password as it is (still refused when a
        /// stored hash differs), and decrypting with it fails unless it is the block's key.
        /// </summary>
        internal BlockCryptSession CreateCryptSession(ProtectionInfo protectionInfo, SecureString password, EncryptionModes encryptionMode, bool checkPassword)
        {
            if (protectionInfo == null)
                throw new ArgumentNullException(nameof(protectionInfo));

            bool isProtected = protectionInfo.CurrentProtection != ProtectionMode.None;
            if (isProtected && checkPassword && protectionInfo.PasswordHash == null)
                return new BlockCryptSession(BlockCryptSession.ErrorStates.WrongPassword);

            IProtectionKey key;
            try
            {
                key = isProtected
                    ? ProtectionService.RegenerateKey(protectionInfo, password)
                    : ProtectionService.CreateNewKey(encryptionMode, password);
            }
            catch (ArgumentException)
            {
                // No salt, or a mode no key is made for.
                return new BlockCryptSession(BlockCryptSession.ErrorStates.NoKey);
            }

            if (key == null)
                return new BlockCryptSession(BlockCryptSession.ErrorStates.WrongPassword);

            return new BlockCryptSession(ProtectionService, key);
        }

        /// <summary>
        /// True when the block is protected and the password gives its stored password hash.
        /// </summary>
        public bool IsPasswordValid(SecureString password)
        {
            ProtectionInfo protectionInfo = ProtectionInfo.CreateFromBlock(m_Block);
            if (protectionInfo.CurrentProtection == ProtectionMode.None)
                return false;

            using (BlockCryptSession session = CreateCryptSession(protectionInfo, password, protectionInfo.Version, true))
            {
                return session.ErrorState == BlockCryptSession.ErrorStates.NoError;
            }
        }
    }
}
