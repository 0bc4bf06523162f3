/*
 * Exposes AES as a sealed SymmetricAlgorithm by forwarding every overridden member to one inner
 * AesCryptoServiceProvider created in the constructor. Key, IV, the sizes, Mode and Padding are
 * all read and written on that inner provider. Values set through the wrapper, or produced by
 * GenerateKey and GenerateIV, are therefore the ones the parameterless CreateEncryptor and
 * CreateDecryptor use. Dispose releases the inner provider and clears the field, after which the
 * wrapper has no provider left to forward to.
 */
using System.Security.Cryptography;
using System.Security.Permissions;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection
{
    /// <summary>
    /// Code that links to this class must hold serialization-formatter and unmanaged-code
    /// permission; as a link demand, the check is made on the immediate caller when the call is
    /// bound.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter
        | SecurityPermissionFlag.UnmanagedCode)]
    internal sealed class AesCryptoServiceProviderWrapper
        : SymmetricAlgorithm
    {
        /// <summary>
        /// Holds all of the algorithm state; it is set in the constructor and becomes null only in
        /// Dispose.
        /// </summary>
        private AesCryptoServiceProvider m_AesCryptoServiceProvider;

        public AesCryptoServiceProviderWrapper()
        {
            m_AesCryptoServiceProvider = new AesCryptoServiceProvider();
        }

        /// <summary>
        /// The null check means a second Dispose call does not touch the inner provider again, and
        /// the finally block disposes the base class even if disposing the inner provider throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (m_AesCryptoServiceProvider != null)
                {
                    m_AesCryptoServiceProvider.Dispose();
                    m_AesCryptoServiceProvider = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Each setter passes its value through unchanged, so validation of sizes, lengths and
        /// modes happens in the inner provider, not in this wrapper.
        /// </summary>
        public override int BlockSize
        {
            get
            {
                return m_AesCryptoServiceProvider.BlockSize;
            }

            set
            {
                m_AesCryptoServiceProvider.BlockSize = value;
            }
        }

        public override byte[] IV
        {
            get
            {
                return m_AesCryptoServiceProvider.IV;
            }

            set
            {
                m_AesCryptoServiceProvider.IV = value;
            }
        }

        public override int FeedbackSize
        {
            get
            {
                return m_AesCryptoServiceProvider.FeedbackSize;
            }

            set
            {
                m_AesCryptoServiceProvider.FeedbackSize = value;
            }
        }

        public override byte[] Key
        {
            get
            {
                return m_AesCryptoServiceProvider.Key;
            }

            set
            {
                m_AesCryptoServiceProvider.Key = value;
            }
        }

        public override int KeySize
        {
            get
            {
                return m_AesCryptoServiceProvider.KeySize;
            }

            set
            {
                m_AesCryptoServiceProvider.KeySize = value;
            }
        }

        public override KeySizes[] LegalBlockSizes
        {
            get
            {
                return m_AesCryptoServiceProvider.LegalBlockSizes;
            }
        }

        public override KeySizes[] LegalKeySizes
        {
            get
            {
                return m_AesCryptoServiceProvider.LegalKeySizes;
            }
        }

        public override CipherMode Mode
        {
            get
            {
                return m_AesCryptoServiceProvider.Mode;
            }

            set
            {
                m_AesCryptoServiceProvider.Mode = value;
            }
        }

        public override PaddingMode Padding
        {
            get
            {
                return m_AesCryptoServiceProvider.Padding;
            }

            set
            {
                m_AesCryptoServiceProvider.Padding = value;
            }
        }

        public override ICryptoTransform CreateDecryptor()
        {
            return m_AesCryptoServiceProvider.CreateDecryptor();
        }

        public override ICryptoTransform CreateEncryptor()
        {
            return m_AesCryptoServiceProvider.CreateEncryptor();
        }

        /// <summary>
        /// These overloads hand the given key and IV straight to the inner provider instead of
        /// using the stored Key and IV properties.
        /// </summary>
        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIv)
        {
            return m_AesCryptoServiceProvider.CreateDecryptor(rgbKey, rgbIv);
        }

        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIv)
        {
            return m_AesCryptoServiceProvider.CreateEncryptor(rgbKey, rgbIv);
        }

        public override void GenerateIV()
        {
            m_AesCryptoServiceProvider.GenerateIV();
        }

        public override void GenerateKey()
        {
            m_AesCryptoServiceProvider.GenerateKey();
        }
    }
}
