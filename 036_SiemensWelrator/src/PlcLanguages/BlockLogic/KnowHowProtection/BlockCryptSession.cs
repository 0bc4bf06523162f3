using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.KnowHowProtection
{
    /// <summary>
    /// The block crypt session of the PLC languages (named by Block): the key of one protected block,
    /// made from its password by the protection service, used for every encryption and decryption
    /// until the session is disposed. A session whose ErrorState is not NoError holds no key and
    /// encrypts or decrypts nothing.
    /// </summary>
    public class BlockCryptSession : IBlockCryptSession
    {
        /// <summary>
        /// Why a session holds no key.
        /// </summary>
        public enum ErrorStates
        {
            NoError,
            /// <summary>The password does not give the password hash stored with the block.</summary>
            WrongPassword,
            /// <summary>No key can be made from the block's protection data.</summary>
            NoKey
        }

        /// <summary>
        /// The state of a block that is not unlocked: a session without a key, which hands blobs on unchanged (the
        /// compile units of every block write and read their XML through their block's session).
        /// </summary>
        public static readonly BlockCryptSession NoCryptSession = new BlockCryptSession();

        private readonly IProtectionService m_ProtectionService;
        private IProtectionKey m_Key;
        private bool m_Disposed;

        internal BlockCryptSession(IProtectionService protectionService, IProtectionKey key)
        {
            m_ProtectionService = protectionService ?? throw new ArgumentNullException(nameof(protectionService));
            m_Key = key ?? throw new ArgumentNullException(nameof(key));
            ErrorState = ErrorStates.NoError;
        }

        private BlockCryptSession()
        {
            ErrorState = ErrorStates.NoError;
        }

        internal BlockCryptSession(ErrorStates errorState)
        {
            if (errorState == ErrorStates.NoError)
                throw new ArgumentException("A session without a key needs an error state.", nameof(errorState));
            ErrorState = errorState;
        }

        public ErrorStates ErrorState { get; }

        /// <summary>
        /// The key data of the session's key (mode, initialization vector, salt, password hash).
        /// </summary>
        public IKeyInfo KeyInfo => m_Key;

        public CoreXmlBlob EncryptCoreXmlBlob(CoreXmlBlob xmlBlob)
        {
            return this == NoCryptSession ? xmlBlob : m_ProtectionService.EncryptCoreXmlBlob(Key, xmlBlob);
        }

        public CoreXmlBlob DecryptCoreXmlBlob(CoreXmlBlob xmlBlob)
        {
            return this == NoCryptSession ? xmlBlob : m_ProtectionService.DecryptCoreXmlBlob(Key, xmlBlob);
        }

        public CoreBlob EncryptCoreBlob(CoreBlob blob)
        {
            return this == NoCryptSession ? blob : m_ProtectionService.EncryptCoreBlob(Key, blob);
        }

        public CoreBlob DecryptCoreBlob(CoreBlob blob)
        {
            return this == NoCryptSession ? blob : m_ProtectionService.DecryptCoreBlob(Key, blob);
        }

        /// <summary>
        /// Drops the key; the session encrypts and decrypts nothing afterwards.
        /// </summary>
        public void Dispose()
        {
            m_Key = null;
            m_Disposed = true;
        }

        private IProtectionKey Key
        {
            get
            {
                if (m_Disposed)
                    throw new ObjectDisposedException(nameof(BlockCryptSession));
                if (m_Key == null)
                    throw new InvalidOperationException(string.Format("The crypt session holds no key ({0}).", ErrorState));
                return m_Key;
            }
        }
    }
}
