using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Immutable value object to communicate protection information leaving the engineering system
    /// </summary>
    internal class ProtectionInfo : IKeyInfo
    {
        /// <summary>
        /// All five fields are set once in the constructor; the arrays are handed out by the
        /// getters as they are, so callers must not modify them.
        /// </summary>
        private readonly ProtectionMode m_ProtectionMode;
        private readonly EncryptionModes m_Version;
        private readonly byte[] m_IvValue;
        private readonly byte[] m_Salt;
        private readonly byte[] m_PasswordHash;

        /// <summary>
        /// Single instance of protection info indicating that block is not protected
        /// </summary>
        public static ProtectionInfo UnProtected { get; } = new ProtectionInfo(ProtectionMode.None, EncryptionModes.DeviceBound, null, null, null, string.Empty);

        /// <summary>
        /// Gets the current protection of the block protection info is created from
        /// </summary>
        public ProtectionMode CurrentProtection
        {
            get
            {
                return m_ProtectionMode;
            }
        }
        /// <summary>
        /// Indicates if block is system KHP protected global data block (read only and no contents so can not create machine code and process it)
        /// </summary>
        public bool IsSystemKnowHowProtectedDataBlock
        {
            get
            {
                return m_Version == EncryptionModes.DeviceBound && m_ProtectionMode == global::Siemens.Automation.ObjectFrame.ProtectionMode.ReadOnly;
            }
        }

        /// <summary>
        /// Indicates if this protection info is able to create a crypt session into byte array
        /// </summary>
        public bool CanCreateCryptSession
        {
            get
            {
                return m_Version == EncryptionModes.UserDefined ||
                       m_Version == EncryptionModes.SystemDefined ||
                       m_Version == EncryptionModes.Recommended ||
                       m_ProtectionMode == global::Siemens.Automation.ObjectFrame.ProtectionMode.None ||
                       m_ProtectionMode == global::Siemens.Automation.ObjectFrame.ProtectionMode.WriteProtected ||
                       m_ProtectionMode == global::Siemens.Automation.ObjectFrame.ProtectionMode.ReadOnly;
            }
        }
        public string KhpIdentifier { get; }

        /// <summary>
        /// Private constructor initializing all contained values by explicit parameters.
        /// </summary>
        /// <param name="protectionMode">Current protection mode specified in block</param>
        /// <param name="version">Current verion specified in block</param>
        /// <param name="ivValue">Current IV value as specified in block</param>
        /// <param name="salt">Current salt value as specified in block</param>
        /// <param name="passwordHash">Current password hash value as specified in block</param>
        private ProtectionInfo(ProtectionMode protectionMode, EncryptionModes version, byte[] ivValue, byte[] salt, byte[] passwordHash, string khpIdentifier)
        {
            m_ProtectionMode = protectionMode;
            m_Version = version;
            m_IvValue = ivValue;
            m_Salt = salt;
            m_PasswordHash = passwordHash;
            KhpIdentifier = khpIdentifier;
        }

        /// <summary>
        /// Creates a new protection info from block
        /// </summary>
        /// <param name="block">Block to get protection information for</param>
        /// <returns>Protection info containing all relevant information of the protection information attached to the block</returns>
        public static ProtectionInfo CreateFromBlock(IBlock block)
        {
            if (block is null)
            {
                throw new ArgumentNullException("block");
            }

            ICoreAttributes coreAttributes = block.CoreObject.GetCoreAttributes();
            ProtectionMode currentProtection = coreAttributes.Protection;

            // Unprotected blocks return the shared instance, so its identifier is empty and no
            // password, salt or IV is read.
            if (currentProtection == ProtectionMode.None)
            {
                return UnProtected;
            }

            byte[] passwordHash;
            if (string.IsNullOrEmpty(coreAttributes.Password))
            {
                passwordHash = null;
            }
            else
            {
                string hash = coreAttributes.Password;
                // The stored password is Base64 text; malformed text throws FormatException here
                // rather than yielding a null hash.
                passwordHash = Convert.FromBase64String(hash);
            }

            object protectionVersionId = block.GetExpandoBlockAttribute("ProtectionVersionId");
            // A protected block without a version attribute is still reported as unprotected,
            // including an empty identifier.
            if (protectionVersionId == null)
            {
                return UnProtected;
            }

            // The attribute must be a boxed int; any other type makes this cast throw
            // InvalidCastException.
            EncryptionModes version = ToEncryptionMode((int)protectionVersionId);

            byte[] saltBytes = null;
            byte[] ivBytes = null;

            // Salt and IV are read only for these two modes; DeviceBound and UserDefined always
            // keep both null.
            if (version == EncryptionModes.SystemDefined || version == EncryptionModes.Recommended)
            {
                string salt = (string)block.GetExpandoBlockAttribute("ProtectionSalt");
                if (!string.IsNullOrEmpty(salt))
                {
                    saltBytes = Convert.FromBase64String(salt);
                }

                string iv = (string)block.GetExpandoBlockAttribute("ProtectionIV");
                if (!string.IsNullOrEmpty(iv))
                {
                    ivBytes = Convert.FromBase64String(iv);
                }
            }

            // The identifier is built after the version is resolved because the salt presence
            // changes its letter.
            string khpIdentifier = CreateKhpIdentifier(block, currentProtection, version, saltBytes);

            return new ProtectionInfo(currentProtection, version, ivBytes, saltBytes, passwordHash, khpIdentifier);
        }

        /// <summary>
        /// Version of protection in use
        /// </summary>
        public EncryptionModes Version
        {
            get
            {
                return m_Version;
            }
        }


        /// <summary>
        /// IV value of protection in use
        /// </summary>
        public byte[] IvValue
        {
            get
            {
                return m_IvValue;
            }
        }

        /// <summary>
        /// Salt value of protection in use
        /// </summary>
        public byte[] Salt
        {
            get
            {
                return m_Salt;
            }
        }
        public IReadOnlyCollection<byte> PasswordHash
        {
            get { return m_PasswordHash; }
        }

        internal bool IsEqual(IKeyInfo keyInfo)
        {
            // The password hash goes through ToArray; a null PasswordHash on the other key
            // is compared as null.
            return this.m_Version == keyInfo.Version && ArraysEqual(this.m_PasswordHash, keyInfo.PasswordHash?.ToArray())
                && ArraysEqual(this.m_IvValue, keyInfo.IvValue) && ArraysEqual(this.m_Salt, keyInfo.Salt);
        }

        private static bool ArraysEqual<T>(IReadOnlyList<T> arr1, IReadOnlyList<T> arr2)
        {
            // Two nulls count as equal, so two infos without salt or IV still match on those
            // fields.
            if (ReferenceEquals(arr1, arr2))
            {
                return true;
            }
            if (arr1 is null || arr2 is null)
            {
                return false;
            }
            if (arr1.Count != arr2.Count)
            {
                return false;
            }

            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            int count = arr1.Count;
            for (int i = 0; i < count; i++)
            {
                if (!comparer.Equals(arr1[i], arr2[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps version ids (which is the same as protection versions) to an enumeration
        /// </summary>
        /// <param name="versionId">Version value as specified in block</param>
        /// <returns>Version mapped to extraneous format of enumeration</returns>
        private static EncryptionModes ToEncryptionMode(int versionId)
        {
            // Every id below UserDefined maps to DeviceBound, while ids above Recommended that
            // match no mode fall through to int.MaxValue.
            if (versionId < (int)(EncryptionModes.UserDefined))
            {
                return EncryptionModes.DeviceBound;
            }

            if (versionId == (int)(EncryptionModes.UserDefined))
            {
                return EncryptionModes.UserDefined;
            }

            if (versionId == (int)(EncryptionModes.SystemDefined))
            {
                return EncryptionModes.SystemDefined;
            }

            if (versionId == (int)(EncryptionModes.Recommended))
            {
                return EncryptionModes.Recommended;
            }

            // int.MaxValue matches no named mode, so GetEsCode and GetRtCode return empty strings
            // and the identifier reduces to "(1)".
            return (EncryptionModes)int.MaxValue;
        }

        private static string CreateKhpIdentifier(IBlock block, ProtectionMode currProtection, EncryptionModes encryptionMode, byte[] saltBytes)
        {
            if (currProtection == ProtectionMode.None)
            {
                return string.Empty;
            }

            bool isFailSafe = IecplUtilitiesFacade.Instance.IsFailsafeBlock(block);
            string kdfIdentifier = GetEsCode(encryptionMode, isFailSafe, saltBytes);

            string codedTarget = GetRtCode(block, encryptionMode);

            // The format is "(1" + encryption letter + target digit + ")", e.g. SystemDefined with
            // salt on a secure non-classic target gives "(1G4)".
            StringBuilder stringBuilder = new StringBuilder("(1")
                            .Append(kdfIdentifier)
                            .Append(codedTarget)
                            .Append(')');
            return stringBuilder.ToString();
        }

        private static string GetEsCode(EncryptionModes encryptionMode, bool isFailSafe, byte[] saltBytes)
        {
            switch (encryptionMode)
            {
                case EncryptionModes.DeviceBound:
                    return "A";

                case EncryptionModes.UserDefined:
                    return isFailSafe ? "D" : "C";

                case EncryptionModes.SystemDefined:
                case EncryptionModes.Recommended:
                    // Failsafe blocks get "H" whether or not a salt exists, so the salt check
                    // applies only to standard blocks.
                    if (isFailSafe)
                    {
                        return "H";
                    }
                    // An empty salt array is treated the same as a missing salt.
                    return (saltBytes == null || saltBytes.Length == 0)
                                ? "F"
                                : "G";

                default:
                    return string.Empty;
            }
        }

        private static string GetRtCode(IBlock block, EncryptionModes encryptionMode)
        {
            bool isClassic = block.PLC.IsClassicPLC;
            // A missing loadable binary counts as a non-secure target.
            bool isTargetSecure = ((IIECPLObject)block).LoadableBinary?.IsBlockSecure ?? false;

            switch (encryptionMode)
            {
                case EncryptionModes.DeviceBound:
                    // Only DeviceBound distinguishes classic non-secure targets ("1") from
                    // non-classic ones ("0").
                    return isClassic ? (isTargetSecure ? "3" : "1")
                                     : "0";
                case EncryptionModes.UserDefined:
                    return isClassic && isTargetSecure ? "3" : "0";

                case EncryptionModes.SystemDefined:
                case EncryptionModes.Recommended:
                    // A non-secure target gives "0" for these modes regardless of PLC family.
                    return isTargetSecure ? (isClassic ? "3" : "4")
                                          : "0";
                default:
                    return string.Empty;
            }
        }
    }
}
