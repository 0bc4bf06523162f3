/*
 * Configures PLC access protection: the service checks a requested protection level or password,
 * then writes the level, the encrypted password blobs and their confirmation flags onto the CPU's
 * common submodule. The static helper holds the checks, encryption, attribute writes and audit
 * logging that these operations share. The common submodule is located once in the constructor,
 * and without it the operations return false or zero. Checks run in a fixed order: the level must
 * be 1 to 5, level 5 needs a fail-safe CPU, and password changes must also pass a rule against the
 * current level. Attribute writes join an active transaction or open and commit their own, and
 * lowering the level resets the passwords of the levels in between.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Transactions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// Access Level Service is used to perform Password validation and setting ProtectionLevel
    /// </summary>
    internal class RegularPlcAccessLevelService : VelvoTroAccessLevelService
    {
        /// <summary>
        /// Used here only as a guard: when null, every public operation returns false (or 0 for the
        /// getter).
        /// </summary>
        private ICoreObject m_coreObject;
        /// <summary>
        /// Config view of the CPU, used for the fail-safe check, the CPU key, the password rule
        /// validator and encryption.
        /// </summary>
        private IConfigBase m_configObject;
        /// <summary>
        /// Submodule that carries the protection level, encrypted password and confirmation
        /// attributes; null when no submodule of a known subtype exists.
        /// </summary>
        private IConfigObject m_commonObject;

        /// <summary>
        /// A null core object leaves all three fields null, so the service stays usable but every
        /// operation reports failure instead of throwing.
        /// </summary>
        internal RegularPlcAccessLevelService(ICoreObject coreObject)
        {
            if (coreObject != null)
            {
                m_coreObject = coreObject;
                m_configObject = coreObject.GetConfigObject();
                // Must run after the config object is set, because the common submodule is
                // searched among its submodules.
                m_commonObject = ProtectionGridHelper.GetCommonObject(m_configObject);
            }
        }

        /// <summary>
        /// ReSet Password for the desired protection level
        /// </summary>
        /// <param name="protectionLevel">CPU protection level for which the password needs to be reset.</param>
        /// <returns>Returns a boolean value stating whether the password is reset or not</returns>
        public bool ResetPassword(int protectionLevel)
        {
            // Missing objects give false rather than an exception, while invalid input below
            // throws a user exception.
            if (m_coreObject == null)
            {
                return false;
            }
            if (m_commonObject == null)
            {
                return false;
            }

            // Only levels 1 to 5 pass, so 0 or 6 throw here before any attribute is read.
            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            bool isFailsafe = false;
            isFailsafe = ProtectionGridHelper.IsFailSafe(this.m_configObject);

            // Level 5 is only accepted on a fail-safe CPU.
            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, isFailsafe))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            // The current level defaults to 0 when the attribute cannot be read, and then the
            // ordering check below rejects every level.
            uint currentProtectionLevel = m_commonObject.AttributeAccess.GetAnyAttribute<uint>(Strings.acProtectionLevel, new AttributeAccessCode(), 0);

            // Throws unless the level may be changed relative to the current one; for example, on
            // a standard CPU at level 3, resetting level 2 passes and resetting level 3 throws.
            ProtectionGridHelper.ValidateAccessLevelType(protectionLevel, isFailsafe, currentProtectionLevel);

            // Passing null with isReset true clears the password and its confirmation flag and
            // skips the duplicate check and the audit entry.
            return SetPassword(protectionLevel, null, true);
        }

        /// <summary>
        /// Sets password for the desired protection level
        /// </summary>
        /// <param name="protectionLevel">Cpu protection level</param>
        /// <param name="password">Password for the respective protection level</param>
        /// <returns>Returns a boolean value stating whether the password has been successfully set or not</returns>
        public bool SetPassword(int protectionLevel, SecureString password)
        {
            if (m_coreObject == null || m_commonObject == null)
            {
                return false;
            }
            // The range check comes before the password is read, so an invalid level is reported
            // even when the password is also bad.
            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }
            // Trimming rejects a password made only of whitespace as well as an empty one.
            if (string.IsNullOrEmpty(password.SecureStringToString().Trim()))
            {
                throw EngineeringExceptionFactory.EngineeringPasswordPolicyViolationException("PlcAccessLevelProviderFeedback", "OPN_PasswordIsEmpty", null);
            }

            // The password rules factory is resolved from the working context, and the complex
            // rule set is applied before any attribute is touched, so a rule violation leaves the
            // stored data unchanged.
            PlcAccessLevelService.ProtectionAccessLevelPasswordRuleValidator validator = new PlcAccessLevelService.ProtectionAccessLevelPasswordRuleValidator(m_configObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IPasswordRulesFactory>());

            validator.ValidatePasswordRules(validator.GetComplexPasswordRulesForPlusPlcs(), password);

            bool isFailsafe = false;

            isFailsafe = ProtectionGridHelper.IsFailSafe(this.m_configObject);

            // Same fail-safe and ordering checks as ResetPassword, run after the password checks,
            // so a valid password for a disallowed level still throws.
            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, isFailsafe))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            uint currentProtectionLevel = m_commonObject.AttributeAccess.GetAnyAttribute<uint>(Strings.acProtectionLevel, new AttributeAccessCode(), 0);

            ProtectionGridHelper.ValidateAccessLevelType(protectionLevel, isFailsafe, currentProtectionLevel);

            // Delegates to the private overload with isReset false, which adds the
            // duplicate-password check and writes an audit entry.
            return SetPassword(protectionLevel, password, false);
        }

        /// <summary>
        /// Set the ProtectionAccessLevel
        /// </summary>
        /// <param name="protectionLevel">protection level to be set</param>
        /// <returns>Returns a boolean value indicating whether the protection level is set or not</returns>
        public bool SetPlcProtectionAccessLevel(int protectionLevel)
        {
            // Like the password setters, this method returns false when m_commonObject is null.
            if (m_coreObject == null || m_commonObject == null)
            {
                return false;
            }

            // Unlike the password setters, this path applies no ordering rule against the current
            // level, so the level can be raised as well as lowered.
            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            bool isFailsafe = ProtectionGridHelper.IsFailSafe(this.m_configObject);

            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, isFailsafe))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_InvalidProtectionLevel");
            }

            // Read before the write so that logging and password resets can compare the old level
            // with the new one.
            uint currentProtectionLevel = m_commonObject.AttributeAccess.GetAnyAttribute<uint>(Strings.acProtectionLevel, new AttributeAccessCode(), 0);

            // set protection level
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // An already running transaction is joined; otherwise a transaction is opened and
            // committed around the single write.
            if (((ITransactionManager)m_commonObject.ConfigObject.CoreObject.Persistence).IsTransactionActive)
            {
                accessCode = m_commonObject.AttributeAccess.SetAnyAttribute<uint>("ProtectionLevel", (uint)protectionLevel);
            }
            else
            {
                Transaction transaction = m_commonObject.ConfigObject.CoreObject.Persistence.BeginTransaction();
                accessCode = m_commonObject.AttributeAccess.SetAnyAttribute<uint>("ProtectionLevel", (uint)protectionLevel);
                transaction.Commit();
            }

            // An audit entry is written only when the level actually changes, with the old and new
            // level as arguments and success taken from the write result.
            if (currentProtectionLevel != protectionLevel)
            {
                // Log new protection level
                ProtectionGridHelper.LogAction(
                m_commonObject.ConfigObject,
                "ChangeProtectionLevel",
                accessCode.IsOkay,
                currentProtectionLevel,
                (uint)protectionLevel);
            }
            //Reset Password for failsafe CPU
            if (isFailsafe)
            {
                // On a fail-safe CPU, setting level 5 resets every password from Level1 up to 5.
                // Any other level resets only the range between the new and previous level.
                if (protectionLevel == 5)
                {
                    ResetPasswordforFailseSafeProtection(protectionLevel);
                }
                else
                {
                    ResetPasswordWhenAccesslevelChanged(protectionLevel, currentProtectionLevel);
                }
            }
            else
            {
                //Reset passwords for other access levels if the protection level is lowered only for non-failsafe CPUs
                ResetPasswordWhenAccesslevelChanged(protectionLevel, currentProtectionLevel);
            }
            // Only the result of the level write is returned; the results of the password resets
            // do not change it.
            return accessCode.IsOkay;
        }

        /// <summary>
        /// Gets current access level of PLC
        /// </summary>
        /// <returns>Returns the current access level of the PLC</returns>
        public int GetPlcProtectionAccessLevel()
        {
            // Returns 0 when there is no common submodule or the attribute cannot be read.
            uint protectionLevel = 0;
            if (m_commonObject != null)
            {
                protectionLevel = m_commonObject.AttributeAccess.GetAnyAttribute<uint>(Strings.acProtectionLevel, new AttributeAccessCode(), 0);
            }
            return (int)protectionLevel;
        }

        /// <summary>
        /// Reset passwords when the Failsafe CPU access level is changed.
        /// </summary>
        /// <param name="protectionLevel">Cpu protection level</param>
        private void ResetPasswordforFailseSafeProtection(int protectionLevel)
        {
            //Reset the passwords for all protection levels up to and including the given level.
            for (int currentProtectionLevel = (int)MemoryAreaMasks.ProtectionLevel.Level1; currentProtectionLevel <= protectionLevel; currentProtectionLevel++)
            {
                // Each pass clears one level through the private overload; a level that overload
                // does not handle returns false and is not written.
                SetPassword(currentProtectionLevel, null, true);
            }
        }

        /// <summary>
        /// Resets passwords when the access level is changed.
        /// </summary>
        /// <param name="protectionLevel">New Access Level</param>
        /// <param name="prevProtectionlevel">Old Access Level</param>
        private void ResetPasswordWhenAccesslevelChanged(int protectionLevel, uint prevProtectionlevel)
        {
            //Reset the passwords for all protection levels from the new level up to below prevProtectionlevel of CPU
            if (protectionLevel < prevProtectionlevel)
            {
                for (int loopProtéctionlevel = protectionLevel; loopProtéctionlevel < prevProtectionlevel; loopProtéctionlevel++)
                {
                    SetPassword(loopProtéctionlevel, null, true);
                }
            }
        }

        /// <summary>
        /// Sets or reset password for the corresponding protection level.
        /// </summary>
        /// <param name="protectionLevel">Cpu protection level.</param>
        /// <param name="password">Password for the corresponding protection level.</param>
        /// <param name="isReset">Optional to reset the password.</param>
        /// <returns>Returns a boolean value indicating whether the password has been successfully changed or not</returns>
        private bool SetPassword(int protectionLevel, SecureString password, bool isReset)
        {
            // Stays false when the switch below has no case for the level, so level 4 writes
            // nothing and returns false.
            string passwordConfirmationValidName = string.Empty;
            bool isConfirmationsetCorrectly = false;

            // Read again here because this overload is also reached from the reset loops, which do
            // not pass the flag.
            bool isFailsafe = ProtectionGridHelper.IsFailSafe(this.m_configObject);
            byte[] cpuKey = ProtectionGridHelper.GetCpuKey(this.m_configObject);

            // Without a CPU key nothing is written and false is returned, for resets as well as
            // new passwords.
            if (cpuKey == null)
            {
                return false;
            }

            //Encrypt password
            byte[] encryptedPassword = ProtectionGridHelper.EncryptPassword(password, cpuKey, this.m_configObject.ConfigObject);

            // The duplicate check compares the plain password with the stored passwords of all
            // other configured levels; setting the same password again at the same level is
            // allowed.
            if (!isReset && ProtectionGridHelper.ComparePassword(m_commonObject.ConfigObject, protectionLevel, password, isFailsafe))
            {
                throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_DuplicatePassword");
            }

            // On a fail-safe CPU the confirmation flags shift by one: level 1 uses flag 2, level 2
            // uses flag 3, level 3 uses flag 4, and the fail-safe level 5 uses flag 1. A standard
            // CPU uses flags 1 to 3 for levels 1 to 3.
            switch (protectionLevel)
            {
                case 1:
                    passwordConfirmationValidName = isFailsafe == true ? Strings.acPasswordConfirmationValid2 : Strings.acPasswordConfirmationValid1;
                    isConfirmationsetCorrectly = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmationValidName, Strings.acEncryptedPassword1, encryptedPassword, isReset);
                    break;
                case 2:
                    passwordConfirmationValidName = isFailsafe == true ? Strings.acPasswordConfirmationValid3 : Strings.acPasswordConfirmationValid2;
                    isConfirmationsetCorrectly = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmationValidName, Strings.acEncryptedPassword2, encryptedPassword, isReset);
                    break;
                case 3:
                    passwordConfirmationValidName = isFailsafe == true ? Strings.acPasswordConfirmationValid4 : Strings.acPasswordConfirmationValid3;
                    isConfirmationsetCorrectly = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmationValidName, Strings.acEncryptedPassword3, encryptedPassword, isReset);
                    break;
                // Level 5 stores its blob in the fail-safe password attribute.
                case 5:
                    passwordConfirmationValidName = Strings.acPasswordConfirmationValid1;
                    isConfirmationsetCorrectly = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmationValidName, Strings.acEncryptedPasswordFailsafe, encryptedPassword, isReset);
                    break;
            }

            return isConfirmationsetCorrectly;
        }
    }

    /// <summary>
    /// Stateless helpers shared by the access level service: level and fail-safe checks, CPU key
    /// lookup, password hashing and encryption, comparison against stored passwords, attribute
    /// writes and security logging.
    /// </summary>
    internal static class ProtectionGridHelper
    {
        internal static bool IsValidPlcProtectionLevel(int protectionLevel)
        {
            // Accepts 1 to 5 inclusive.
            return protectionLevel > 0 && protectionLevel <= 5;
        }

        ///<summary>
        /// Gets CPU key from OMS
        ///</summary>
        internal static byte[] GetCpuKey(IConfigBase configObject)
        {
            // Stays null when the core object is not an ICoreObject or the key provider leaves the
            // key unset, and callers treat null as having no key.
            byte[] key = null;

            // OMS key can be empty 
            Basics.OmsKeyManager.IOmsKeyProvider omsKeyProvider = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider") as Basics.OmsKeyManager.IOmsKeyProvider;
            if (configObject.CoreObject is ICoreObject coreObject)
            {
                omsKeyProvider.GetCpuKey(coreObject, Basics.OmsKeyManager.OmsKeyType.IEC2, out key);
            }
            return key;
        }

        /// <summary>
        /// Encrypts the password
        /// </summary>
        /// <param name="password">secure string password</param>
        /// <param name="cpuKey">CPU key required for password encryption</param>
        /// <param name="configObject">Config object</param>
        /// <returns>returns the encrypted password</returns>
        internal static byte[] EncryptPassword(SecureString password, byte[] cpuKey, IConfigObject configObject)
        {
            //Encrypt password
            if (cpuKey == null)
            {
                // Reached only without a CPU key, and then the salted hash is always requested
                // because the flag passed is cpuKey == null, which is true on this path.
                return GetPasswordHash(password == null ? string.Empty : password.SecureStringToString(), configObject, cpuKey == null);
            }

            return GetEncryptedPassword(configObject, password, cpuKey);
        }

        private static byte[] GetEncryptedPassword(IConfigObject configObject, SecureString password, byte[] cpuKey)
        {
            var encpw = new byte[] { };
            // With no CPU found through navigation, the digest is computed from the CPU key;
            // otherwise the CPU's password generator produces the bytes and the key is not used.
            var cpu = NavigationUtilities.GetCpu(configObject);

            if (cpu == null)
            {
                // The digest options include a hash, and the algorithm version is read from the
                // configuration.
                using (var ci = new Basics.CsiInterop.CsiInterop(cpuKey, true) { AddHash = true, AlgorithmVersion = AlgorithmVersion(configObject), HashedPassword = true })
                {
                    encpw = ci.CalculatePasswordDigest(password, null);
                }
            }
            else
            {
                // A null password is passed on as a null string.
                encpw = ((IProtectionPasswordGenerator)new ProtectionPasswordGenerator(cpu)).GetPassword(password?.SecureStringToString());
            }

            return encpw;
        }

        ///<summary>
        ///Salted Hash
        ///</summary>
        internal static byte[] GetPasswordHash(string password, IConfigObject configObject, bool useSaltedHash = false)
        {
            // A null password is hashed as the empty string, so both give the same result.
            if (password == null)
            {
                password = string.Empty;
            }
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
            byte[] passwordHash;

            // Salting is skipped for an empty password or an invalid PC identity, and then the
            // plain UTF-8 bytes are hashed directly.
            if (useSaltedHash)
            {
                if (passwordBytes.Length != 0)
                {
                    var pcIdent = new PcIdent(configObject.AttributeAccess.GetAnyAttribute<CoreBlob>(Strings.acPcIdent, new AttributeAccessCode(), null));
                    if (pcIdent.IsValid())
                    {
                        // The salt, round count and output length all come from the PcIdent
                        // attribute; the derived bytes are Base64 encoded and re-encoded as UTF-8
                        // before the final hash.
                        using (var deriveBytes = new System.Security.Cryptography.Rfc2898DeriveBytes(passwordBytes, pcIdent.Salt, pcIdent.Rounds))
                        {
                            string hashedPassword = Convert.ToBase64String(deriveBytes.GetBytes(pcIdent.DerivedBytesLen));
                            passwordBytes = System.Text.Encoding.UTF8.GetBytes(hashedPassword);
                        }
                    }
                }
            }

            passwordHash = null;
            // SHA-1 always produces 20 bytes, whichever path filled passwordBytes.
            using (var algorithm = System.Security.Cryptography.SHA1.Create())
            {
                passwordHash = algorithm.ComputeHash(passwordBytes);
            }
            return passwordHash;
        }

        internal static uint AlgorithmVersion(IConfigObject configObject)
        {
            var accessCode = new AttributeAccessCode();
            if (configObject == null)
            {
                // A null object and a failed attribute read both fall back to the first digest
                // algorithm version.
                return Constants.Internal.PasswordDigestVersion.PDG_ALGORITHM1;
            }

            // The attribute name is used as spelled; the access code shows whether the read
            // succeeded, since the default 0 alone would not.
            var version = configObject.AttributeAccess.GetAnyAttribute<int>("ActivePasswordDigestAlgorithmVerion", accessCode, 0);
            if (accessCode.IsOkay)
            {
                return (uint)version;
            }

            return Constants.Internal.PasswordDigestVersion.PDG_ALGORITHM1;
        }

        internal static bool ComparePassword(IConfigBase configObject, int protectionLevel, SecureString password, bool isFailSafe)
        {
            // Only levels whose confirmation flag is set are in the dictionary, so levels with no
            // configured password are never compared.
            foreach (KeyValuePair<int, CoreBlob> entry in CreateAccessLevelPasswordDictionary(configObject, isFailSafe))
            {
                if (entry.Key != protectionLevel && ComparePassword(entry.Value.ReadToArray(), password, configObject))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check If the CPU supports assembling by Runtimeheaders.
        /// </summary>
        /// <param name="coreObject">core object</param>
        /// <returns>true if CPU support assembling by runtime headers.</returns>
        internal static bool SupportsAddressingByRuntimeIdentifier(ICoreObject coreObject)
        {
            // A failed read gives false, the same as an unsupported feature.
            if (CoreAttributeAccess.GetAttribute(coreObject, Strings.acSupportsAddressingByRuntimeIdentifier, null, out bool supportsAssemblingByRH) == CoreAttributeAccess.AccessCode.Okay)
            {
                return supportsAssemblingByRH;
            }
            return false;
        }

        internal static bool CheckValidFailSafeProtectionLevel(int protectionLevel, bool isFailSafe)
        {
            // Only the pair of a standard CPU and level 5 is rejected; every other level passes,
            // and its range is checked separately.
            if (!isFailSafe && protectionLevel == 5)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create Dictionary for Access Level Password
        /// </summary>
        internal static Dictionary<int, CoreBlob> CreateAccessLevelPasswordDictionary(IConfigBase configObject, bool isFailSafe)
        {
            // Keys are the Level1 to Level3 enum values and 5. A level appears only when its
            // confirmation flag reads exactly 1, using the same shifted flag names as the private
            // SetPassword in the service.
            Dictionary<int, CoreBlob> passwordDictionary = new Dictionary<int, CoreBlob>();
            // This initial blob is always replaced before it is added, because each add follows a
            // read.
            CoreBlob encryptedPasswordValue = new CoreBlob();
            string passwordConfirmationValidName = isFailSafe == true ? Strings.acPasswordConfirmationValid2 : Strings.acPasswordConfirmationValid1;
            if (configObject.AttributeAccess.GetAnyAttribute<int>(passwordConfirmationValidName, new AttributeAccessCode(), 0) == 1)
            {
                // A missing blob is read as null and still added under its level.
                encryptedPasswordValue = configObject.AttributeAccess.GetAnyAttribute<CoreBlob>(Strings.acEncryptedPassword1, new AttributeAccessCode(), null);
                passwordDictionary.Add((int)MemoryAreaMasks.ProtectionLevel.Level1, encryptedPasswordValue);
            }

            passwordConfirmationValidName = isFailSafe == true ? Strings.acPasswordConfirmationValid3 : Strings.acPasswordConfirmationValid2;
            if (configObject.AttributeAccess.GetAnyAttribute<int>(passwordConfirmationValidName, new AttributeAccessCode(), 0) == 1)
            {
                encryptedPasswordValue = configObject.AttributeAccess.GetAnyAttribute<CoreBlob>(Strings.acEncryptedPassword2, new AttributeAccessCode(), null);
                passwordDictionary.Add((int)MemoryAreaMasks.ProtectionLevel.Level2, encryptedPasswordValue);
            }

            passwordConfirmationValidName = isFailSafe == true ? Strings.acPasswordConfirmationValid4 : Strings.acPasswordConfirmationValid3;
            if (configObject.AttributeAccess.GetAnyAttribute<int>(passwordConfirmationValidName, new AttributeAccessCode(), 0) == 1)
            {
                encryptedPasswordValue = configObject.AttributeAccess.GetAnyAttribute<CoreBlob>(Strings.acEncryptedPassword3, new AttributeAccessCode(), null);
                passwordDictionary.Add((int)MemoryAreaMasks.ProtectionLevel.Level3, encryptedPasswordValue);
            }
            if (isFailSafe)
            {
                //For F-CPU, the access level 3 and 4 are combined together. Hence, there will be no access level 4 password. 
                //If the user has ACL set to 5, then ResetPasswordforFailseSafeProtection() resets the passwords for all access levels up to failsafe.
                passwordConfirmationValidName = Strings.acPasswordConfirmationValid1;
                if (configObject.AttributeAccess.GetAnyAttribute<int>(passwordConfirmationValidName, new AttributeAccessCode(), 0) == 1)
                {
                    encryptedPasswordValue = configObject.AttributeAccess.GetAnyAttribute<CoreBlob>(Strings.acEncryptedPasswordFailsafe, new AttributeAccessCode(), null);
                    passwordDictionary.Add(5, encryptedPasswordValue);
                }
            }

            return passwordDictionary;
        }

        internal static bool ComparePassword(byte[] encryptedPassword, SecureString password, IConfigBase configObject)
        {
            // A null string from the conversion is compared as the empty string.
            string pass = password.SecureStringToString();
            if (pass == null)
            {
                pass = string.Empty;
            }
            bool result = false;
            var parent = NavigationUtilities.GetParent(configObject);
            // For a parent that is both a PC and a station manager, the stored bytes are compared
            // with the salted hash. Any other parent uses the digest comparison with the secure
            // string itself.
            if (Subtype.Get(parent).PC && Subtype.Get(parent).StationManager)
            {
                var passwordHash = GetPasswordHash(pass, configObject.ConfigObject, true);
                // SequenceEqual needs the same length and the same bytes in order.
                result = encryptedPassword.SequenceEqual(passwordHash);
            }
            else
            {
                result = Basics.CsiInterop.CsiInterop.PasswordCompare(encryptedPassword, password);
            }
            return result;
        }

        internal static IConfigObject GetCommonObject(IConfigBase configObject)
        {
            // The first submodule whose subtype text equals one of the four accepted strings is
            // returned, so if several match, the earliest in navigation order wins.
            foreach (IConfigObject subModule in NavigationUtilities.GetSubModules(configObject))
            {
                if (Subtype.Get(subModule).ToString() == "S71500.CPU.CpuCommon")
                {
                    return subModule;
                }

                if (Subtype.Get(subModule).ToString() == "S71200.CPU.CpuCommon")
                {
                    return subModule;
                }

                if (Subtype.Get(subModule).ToString() == "S71200G2.CPU.CpuCommon")
                {
                    return subModule;
                }

                if (Subtype.Get(subModule).ToString() == "PC.SMCommon")
                {
                    return subModule;
                }
            }
            // Null here makes every public service operation return false.
            return null;
        }

        internal static byte[] GetCpuKeyForWinac1500(IConfigBase configObject)
        {
            byte[] cpuKey = null;
            // A null config object gives a null key instead of throwing.
            if (configObject != null)
            {
                var omsKeyProvider = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider") as Basics.OmsKeyManager.IOmsKeyProvider;
                // Unlike GetCpuKey, the core object is passed without a type check.
                omsKeyProvider.GetCpuKey(configObject.CoreObject, Basics.OmsKeyManager.OmsKeyType.IEC2, out cpuKey);
            }

            return cpuKey;
        }

        internal static bool SetPasswordAttribute(IConfigBase commonObject, string passwordType, string encryptedPassword, byte[] encryptedPasswordValue, bool isReset)
        {
            //Log Entry - changed password
            string securityAction = commonObject.AttributeAccess.GetAnyAttribute<int>(
                passwordType, new AttributeAccessCode(), 0) != 0 ? "ChangePassword" : "ConfigurePassword";

            bool result = false;

            // An active transaction is joined; otherwise both attribute writes are grouped in one
            // transaction that is committed afterwards.
            if (((ITransactionManager)commonObject.ConfigObject.CoreObject.Persistence).IsTransactionActive)
            {
                result = SetPasswordAttributes(commonObject, passwordType, encryptedPassword, encryptedPasswordValue, isReset);
            }
            else
            {
                Transaction transaction = commonObject.CoreObject.Persistence.BeginTransaction();
                result = SetPasswordAttributes(commonObject, passwordType, encryptedPassword, encryptedPasswordValue, isReset);
                transaction.Commit();
            }

            // Resets write no audit entry; other writes log the level derived from the name of the
            // blob attribute.
            if (!isReset)
            {
                // Create audit entry
                LogAction(commonObject, securityAction, result, (uint)GetPasswordChangingProtectionLevel(encryptedPassword));
            }
            return result;
        }

        private static bool SetPasswordAttributes(IConfigBase commonObject, string passwordType, string encryptedPassword, byte[] encryptedPasswordValue, bool isReset)
        {
            // Both writes are always attempted, and the result is true only when both succeed.
            AttributeAccessCode accessCode = commonObject.AttributeAccess.SetAnyAttribute<CoreBlob>(encryptedPassword, new CoreBlob(encryptedPasswordValue));

            AttributeAccessCode accessCodePasswordType;

            // A reset clears the flag to 0, while a set marks it 1, the value
            // CreateAccessLevelPasswordDictionary checks for.
            if (isReset)
            {
                //set password confirmation as invalid
                accessCodePasswordType = commonObject.AttributeAccess.SetAnyAttribute<int>(passwordType, 0);
            }
            else
            {
                //set password confirmation as valid
                accessCodePasswordType = commonObject.AttributeAccess.SetAnyAttribute<int>(passwordType, 1);
            }
            return accessCode.IsOkay && accessCodePasswordType.IsOkay;
        }

        internal static IConfigObject GetCpu(IConfigBase configObject)
        {
            if (configObject == null)
            {
                return null;
            }
            // The CPU is found through the rack that holds the given object.
            return NavigationUtilities.GetCpu(NavigationUtilities.GetRack(configObject));
        }

        internal static bool IsFailSafe(IConfigBase configObject)
        {
            var accessCode = new AttributeAccessCode();
            // True only when the read succeeds and returns 1; a failed read or any other value
            // means a standard CPU.
            var fPar = configObject.AttributeAccess.GetAnyAttribute<uint>("Failsafe_Supported_F_Par_Version", accessCode, 0);
            const uint fPAR_VERSION20 = 1;

            if (accessCode.IsOkay && fPar == fPAR_VERSION20)
            {
                return true;
            }
            return false;
        }

        internal static void ValidateAccessLevelType(int protectionLevel, bool isFailSafeCpu, uint currentProtectionlevel)
        {
            // Fail-safe example: at current level 4, level 5 or a level below 4 passes, while
            // level 4 throws; at current level 5 every request throws.
            if (isFailSafeCpu)
            {
                if (protectionLevel >= currentProtectionlevel && protectionLevel != 5)
                {
                    throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_SetPasswordNotAllowed");
                }

                if (currentProtectionlevel == 5)
                {
                    throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_SetPasswordNotAllowed");
                }
            }
            else
            {
                // Standard CPU: the level must be strictly below the current one, so at current
                // level 0 nothing passes.
                if (protectionLevel >= currentProtectionlevel)
                {
                    throw new ConfigOpennessUserException("PlcAccessLevelProviderFeedback", "OPN_SetPasswordNotAllowed");
                }
            }
        }

        /// <summary>
        /// Returns the information whether the CPU is capable of using a variable length password digest
        /// </summary>
        /// <param name="cpuConfigObject">CPU config object</param>
        /// <returns>true if CPU supports password digest with variable length</returns>
        private static bool IsPasswordExtentionCapable(IConfigObject cpuConfigObject)
        {
            // False when the object is null or the attribute read fails, because the default is
            // false.
            return cpuConfigObject != null && cpuConfigObject.AttributeAccess.GetAnyAttribute<bool>(Strings.acPasswordDigestWithoutExtensionCapable, new AttributeAccessCode(), false);
        }

        internal static void LogAction(IConfigBase commonObject, string securityAction, bool accessCode, params object[] additionalArguments)
        {
            // The event is logged against the parent of the given object, not the object itself.
            IConfigBase configObject = commonObject.LinkAccess.ParentObject;

            SecurityLogging.ISecurityMessageWriter protectionGridSecurityMessageWriter =
                configObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<SecurityLogging.ISecurityMessageWriter>("Siemens.Simatic.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging.ProtectionGridSecurityMessageWriter");

            // The boolean only picks the Successful or Failed event type; the extra arguments are
            // passed through unchanged.
            protectionGridSecurityMessageWriter.Log(securityAction, accessCode ? Basics.Services.SecurityLogging.Enum.EventType.Successful : Basics.Services.SecurityLogging.Enum.EventType.Failed, configObject.ConfigObject, additionalArguments);
        }

        private static int GetPasswordChangingProtectionLevel(string encryptedPasswordAttribute)
        {
            // Maps a blob attribute name back to its level, giving 0 for any name not listed.
            switch (encryptedPasswordAttribute)
            {
                case Strings.acEncryptedPassword1:
                    return (int)MemoryAreaMasks.ProtectionLevel.Level1;
                case Strings.acEncryptedPassword2:
                    return (int)MemoryAreaMasks.ProtectionLevel.Level2;
                case Strings.acEncryptedPassword3:
                    return (int)MemoryAreaMasks.ProtectionLevel.Level3;
                case Strings.acEncryptedPasswordFailsafe:
                    return 5;
            }

            return 0;
        }
    }
}
