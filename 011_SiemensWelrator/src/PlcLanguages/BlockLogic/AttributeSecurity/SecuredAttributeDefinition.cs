/*
 * Reads and writes the parts of an attribute's protection on a core object: IV, salt, password
 * hash, password reference and encrypted data. Each part sits in its own attribute set, located by
 * the type and attribute-name field pairs at the end of the class, so those fields must be
 * assigned before any method runs. IV, salt and hash are stored as Base64 strings: the getters
 * decode, the setters encode, and null passes through unchanged both ways. Every accessor throws
 * BlockLogicException when the core object has no matching generic attribute set.
 * GetProtectionInfo bundles the three decoded byte values, and IsPasswordDefined tests that bundle
 * for completeness.
 */
using System;

using Siemens.Automation.AdvancedProtection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.AttributeSecurity {
    public class SecuredAttributeDefinition {
        #region internal methods

        /// <summary>
        /// True only when IV, salt and hash are all present; a missing attribute set makes
        /// GetProtectionInfo throw instead of returning false.
        /// </summary>
        internal bool IsPasswordDefined(ICoreObject coreObject) {
            AttributeProtectionInfo protectionInfo = GetProtectionInfo(coreObject);
            return protectionInfo.IvValue != null
                    && protectionInfo.Salt != null
                    && protectionInfo.PasswordHash != null;
        }

        /// <summary>
        /// The mode is always Aes256Cbc, whatever is stored. The reads run in the order hash, salt,
        /// IV, so the first missing attribute set decides which exception message is thrown.
        /// </summary>
        internal AttributeProtectionInfo GetProtectionInfo(ICoreObject coreObject) {
            byte[] passwordHash = GetPasswordHash(coreObject);
            byte[] salt = GetSalt(coreObject);
            byte[] iV = GetIV(coreObject);

            return new AttributeProtectionInfo(EncryptionModes.Aes256Cbc, iV, salt, passwordHash);
        }

        /// <summary>
        /// A missing or non-string attribute value gives null; a string that is not valid Base64
        /// makes Convert.FromBase64String throw FormatException.
        /// </summary>
        internal byte[] GetIV(ICoreObject coreObject) {
            IGenericAttributeSet ivAttributeSet = coreObject.GetAttributeSet(IVAttributeSetType) as IGenericAttributeSet;
            if (ivAttributeSet == null) {
                throw new BlockLogicException($"{IVAttributeSetType.FullName}.{IVAttribute} couldn't retrieved");
            }
            
            string encodedIV = ivAttributeSet.GetAttribute(IVAttribute) as string;
            return encodedIV != null ? Convert.FromBase64String(encodedIV) : null;
        }

        /// <summary>
        /// Same decoding rules as GetIV, applied to the salt attribute.
        /// </summary>
        internal byte[] GetSalt(ICoreObject coreObject) {
            IGenericAttributeSet saltAttributeSet = coreObject.GetAttributeSet(SaltAttributeSetType) as IGenericAttributeSet;
            if (saltAttributeSet == null) {
                throw new BlockLogicException($"{SaltAttributeSetType.FullName}.{SaltAttribute} couldn't retrieved");
            }
            
            string encodedSalt = saltAttributeSet.GetAttribute(SaltAttribute) as string;
            return encodedSalt != null ? Convert.FromBase64String(encodedSalt) : null;
        }

        /// <summary>
        /// Same decoding rules as GetIV, applied to the password hash attribute.
        /// </summary>
        internal byte[] GetPasswordHash(ICoreObject coreObject) {
            IGenericAttributeSet passwordHashAttributeSet = coreObject.GetAttributeSet(PasswordHashAttributeSetType) as IGenericAttributeSet;
            if (passwordHashAttributeSet == null) {
                throw new BlockLogicException($"{PasswordHashAttributeSetType.FullName}.{PasswordHashAttribute} couldn't retrieved");
            }
            
            string encodedPassword = passwordHashAttributeSet.GetAttribute(PasswordHashAttribute) as string;
            return encodedPassword != null ? Convert.FromBase64String(encodedPassword) : null;
        }

        /// <summary>
        /// A missing value is parsed as the empty string. The TryParse result is not checked, so
        /// the method returns whatever TryParse leaves in its out parameter.
        /// </summary>
        internal PasswordReference GetPasswordRef(ICoreObject coreObject) {
            IGenericAttributeSet passwordRefAttributeSet = coreObject.GetAttributeSet(PasswordRefAttributeSetType) as IGenericAttributeSet;
            if (passwordRefAttributeSet == null) {
                throw new BlockLogicException($"{PasswordRefAttributeSetType.FullName}.{PasswordRefAttribute} couldn't retrieved");
            }

            PasswordReference.TryParse(passwordRefAttributeSet.GetAttribute(PasswordRefAttribute)?.ToString() ?? string.Empty, out PasswordReference passwordRef);
            return passwordRef;
        }

        /// <summary>
        /// The value is returned only if it is a CoreBlob; a missing value or any other type gives
        /// null. No Base64 decoding applies here.
        /// </summary>
        internal CoreBlob GetEncryptedData(ICoreObject coreObject) {
            IGenericAttributeSet encryptedDataAttributeSet = coreObject.GetAttributeSet(EncryptedDataAttributeSetType) as IGenericAttributeSet;
            if (encryptedDataAttributeSet == null) {
                throw new BlockLogicException($"{EncryptedDataAttributeSetType.FullName}.{EncryptedDataAttribute} couldn't retrieved");
            }
            
            return encryptedDataAttributeSet.GetAttribute(EncryptedDataAttribute) as CoreBlob;
        }

        /// <summary>
        /// The bytes are encoded as Base64 before storing; for example {1, 2, 3} is stored as
        /// "AQID". A null vector stores null.
        /// </summary>
        internal void SetIV(ICoreObject coreObject, byte[] initializationVector) {
            IGenericAttributeSet ivAttributeSet = coreObject.GetAttributeSet(IVAttributeSetType) as IGenericAttributeSet;
            if (ivAttributeSet == null) {
                throw new BlockLogicException($"{IVAttributeSetType.FullName}.{IVAttribute} couldn't retrieved");
            }

            ivAttributeSet.SetAttribute(IVAttribute, initializationVector != null ? Convert.ToBase64String(initializationVector) : null);
        }

        /// <summary>
        /// Encodes like SetIV, so GetSalt can decode the stored value again.
        /// </summary>
        internal void SetSalt(ICoreObject coreObject, byte[] salt) {
            IGenericAttributeSet saltAttributeSet = coreObject.GetAttributeSet(SaltAttributeSetType) as IGenericAttributeSet;
            if (saltAttributeSet == null) {
                throw new BlockLogicException($"{SaltAttributeSetType.FullName}.{SaltAttribute} couldn't retrieved");
            }

            saltAttributeSet.SetAttribute(SaltAttribute, salt != null ? Convert.ToBase64String(salt) : null);
        }

        /// <summary>
        /// Encodes like SetIV, so GetPasswordHash can decode the stored value again.
        /// </summary>
        internal void SetPasswordHash(ICoreObject coreObject, byte[] passwordHash) {
            IGenericAttributeSet passwordHashAttributeSet = coreObject.GetAttributeSet(PasswordHashAttributeSetType) as IGenericAttributeSet;
            if (passwordHashAttributeSet == null) {
                throw new BlockLogicException($"{PasswordHashAttributeSetType.FullName}.{PasswordHashAttribute} couldn't retrieved");
            }

            passwordHashAttributeSet.SetAttribute(PasswordHashAttribute, passwordHash != null ? Convert.ToBase64String(passwordHash) : null);
        }

        /// <summary>
        /// The string is stored as given; nothing here checks that it will parse as a
        /// PasswordReference.
        /// </summary>
        internal void SetPasswordRef(ICoreObject coreObject, string passwordRef) {
            IGenericAttributeSet passwordRefAttributeSet = coreObject.GetAttributeSet(PasswordRefAttributeSetType) as IGenericAttributeSet;
            if (passwordRefAttributeSet == null) {
                throw new BlockLogicException($"{PasswordRefAttributeSetType.FullName}.{PasswordRefAttribute} couldn't retrieved");
            }
            passwordRefAttributeSet.SetAttribute(PasswordRefAttribute,passwordRef);
        }

        /// <summary>
        /// The blob is stored directly, with no encoding, which matches how GetEncryptedData reads
        /// it back.
        /// </summary>
        internal void SetEncryptedData(ICoreObject coreObject, CoreBlob encryptedData) {
            IGenericAttributeSet encryptedDataAttributeSet = coreObject.GetAttributeSet(EncryptedDataAttributeSetType) as IGenericAttributeSet;

            if (encryptedDataAttributeSet == null) {
                throw new BlockLogicException($"{EncryptedDataAttributeSetType.FullName}.{EncryptedDataAttribute} couldn't retrieved");
            }
            
            encryptedDataAttributeSet.SetAttribute(EncryptedDataAttribute, encryptedData);
        }

        #endregion
        /// <summary>
        /// Each Type/string pair names the attribute set and the attribute that hold one part; the
        /// methods pass them straight to GetAttributeSet and GetAttribute.
        /// </summary>
        internal Type ProtectedAttributeSetType;
        internal string ProtectedAttribute;
        internal Type IVAttributeSetType;
        internal string IVAttribute;
        internal Type SaltAttributeSetType;
        internal string SaltAttribute;
        internal Type PasswordHashAttributeSetType;
        internal string PasswordHashAttribute;
        internal Type PasswordRefAttributeSetType;
        internal string PasswordRefAttribute;
        internal Type EncryptedDataAttributeSetType;
        internal string EncryptedDataAttribute;
    }
}
