/*
 * Wraps a CPU configuration object and reads and writes its protection password attributes, salt,
 * digest algorithm version and OMS keys through IProtectionPasswordRole. The CPU common submodule
 * that holds the password blobs is found by a type string, which the constructor picks once from
 * the CPU subtype: 1500 by default, otherwise 1200 or 1200 G2. Password reads and writes go
 * through GetCpuCommon, while the salt, the PC ident and the capability flags are read from the
 * wrapped object itself. ResetAllAttributes writes one value into every password attribute and
 * sets the confirmations to 0, which IsPasswordsConfigured then reports as unconfigured. For WinAC
 * 1500 PC CPUs it also resets the PC common, using a SHA-1 digest instead of the given value.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CsiInterop;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    class ProtectionPasswordRole : IProtectionPasswordRole
    {
        #region Constant

        const int c_DefaultAlgorithmVersion = 1;
        const string c_S71500CpuCommon = "S71500.CPU.CpuCommon";
        const string c_S71200CpuCommon = "S71200.CPU.CpuCommon";
        const string c_S71200G2CpuCommon = "S71200G2.CPU.CpuCommon";
        #endregion

        #region Private

        private readonly IConfigObject m_ConfigObject;
        private readonly INavigationUtilityHelper m_NavigationUtilityHelper;
        /// <summary>
        /// Filled on the first read of PcIndent and then kept, so this instance never sees later
        /// changes to the PC ident attribute.
        /// </summary>
        private CoreBlob m_PcIndent;

        #endregion
        #region Internal

        CoreBlob IProtectionPasswordRole.PcIndent
        {
            get
            {
                if (m_PcIndent == null)
                {
                    m_PcIndent = GetPcIndent();
                }
                return m_PcIndent;
            }
        }

        /// <summary>
        /// The initializer runs before the constructor body, so 1500 stays only when neither 1200
        /// check matches; if both checks would match, the 1200 check wins because it is tested
        /// first.
        /// </summary>
        readonly string cpuCommonType = c_S71500CpuCommon;

        internal ProtectionPasswordRole(IConfigBase configObject)
        {
            // A null argument throws ArgumentNullException, and a non-null object that is not an
            // IConfigObject fails the cast with InvalidCastException.
            m_ConfigObject = (IConfigObject)configObject ?? throw new ArgumentNullException(nameof(configObject));

            if (Subtype.IsSystem1200(m_ConfigObject))
            {
                cpuCommonType = c_S71200CpuCommon;
            }
            else if (Subtype.IsSystem1200G2(m_ConfigObject))
            {
                cpuCommonType = c_S71200G2CpuCommon;
            }

            m_NavigationUtilityHelper = new NavigationUtilityHelper();
        }
        int IProtectionPasswordRole.GetAlgorithmVersion()
        {
            return GetPossiblePasswordDigestAlgorithmVersion();
        }

        bool IProtectionPasswordRole.IsPasswordsInCompatibilityMode()
        {
            // True when the stored capability flag and the capability derived from the stored
            // digests disagree; e.g. a stored flag of true while one digest carries an active
            // extension (derived false) gives true.
            return (m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>(ProtectionPasswordAttributes.PasswordDigestWithoutExtensionCapable, new AttributeAccessCode(), false) != IsPasswordExtensionCapable());
        }

        void IProtectionPasswordRole.ResetAllAttributes(byte[] passwordValue)
        {
            IConfigObject cpucommon = GetCpuCommon();

            // Without a CPU common nothing is reset, and the PC common is not touched either.
            if (cpucommon == null)
            {
                return;
            }

            //  Part1: Set all the password attributes to the given value regardless of the CPU's subtype.
            ResetPasswords(passwordValue, cpucommon);

            Subtype subtype = Subtype.Get(m_ConfigObject);
            // All three subtype flags must hold; any other CPU stops after the CPU common reset.
            if (subtype.PC && subtype.CPU && subtype.WinAC1500)
            {
                //  Part2: For WinAC, the CpuCommon is stored in Pc station
                IConfigObject pccommon = GetPcCommon();
                if (pccommon == null)
                {
                    return;
                }

                //  For WinAC case, we must calculate the SmCommon password
                byte[] winAcKey = GetKey(pccommon);
                // The PC common gets this SHA-1 digest in place of passwordValue, written through
                // the same ResetPasswords routine.
                byte[] smcommonpassword = GetSmCommonPassword(winAcKey);
                ResetPasswords(smcommonpassword, pccommon);
            }
        }

        private byte[] GetSmCommonPassword(byte[] key)
        {
            byte[] passwordSha1 = Encoding.UTF8.GetBytes(string.Empty);
            if (key == null && passwordSha1.Length != 0)
            {
                PcIdent pcIdent = new PcIdent(m_ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.PcIdent, new AttributeAccessCode(), null));
                if (pcIdent.IsValid())
                {
                    using (Rfc2898DeriveBytes generator = new Rfc2898DeriveBytes(passwordSha1, pcIdent.Salt, pcIdent.Rounds))
                    {
                        string strDerivedBytes = Convert.ToBase64String(generator.GetBytes(pcIdent.DerivedBytesLen));
                        passwordSha1 = Encoding.UTF8.GetBytes(strDerivedBytes);
                    }
                }
            }

            // SHA-1 always yields 20 bytes, whatever the length of the input buffer.
            using (System.Security.Cryptography.SHA1 sha1Provider = System.Security.Cryptography.SHA1.Create())
            {
                return sha1Provider.ComputeHash(passwordSha1);
            }
        }

        AttributeAccessCode.AccessCode IProtectionPasswordRole.SetPasswordAttribute(string attribute, byte[] passwordValue)
        {
            IConfigObject cpucommon = GetCpuCommon();
            // NotSupported tells the caller that there is no CPU common; otherwise the code from
            // the write itself is returned.
            return cpucommon == null ? AttributeAccessCode.AccessCode.NotSupported : cpucommon.AttributeAccess.SetAnyAttribute(attribute, new CoreBlob(passwordValue)).Code;
        }

        bool IProtectionPasswordRole.IsNoPasswordsConfigured()
        {

            IConfigObject cpucommon = m_NavigationUtilityHelper.GetSubModule(m_ConfigObject, cpuCommonType);
            if (cpucommon == null)
            {
                // A missing CPU common gives false, so callers are not told that no passwords are
                // configured.
                return false;
            }
            return !IsPasswordsConfigured(cpucommon);
        }

        bool IProtectionPasswordRole.IsPasswordDigestWithoutExtentionCapable()
        {
            return GetAttributeIsPasswordExtentionCapable();
        }

        byte[] IProtectionPasswordRole.GetCpuKey(OmsKeyType keyType)
        {
            return GetKey(keyType);
        }

        byte[] IProtectionPasswordRole.GetCpuFamilyKey()
        {
            return GetKey(OmsKeyType.AssetFamilyKey);

        }

        byte[] IProtectionPasswordRole.GetSaltValue()
        {
            // Read from the wrapped object rather than from the CPU common; a failed read yields
            // an empty array through the default blob.
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.RngCryptoSalt, new AttributeAccessCode(), new CoreBlob(new byte[] { })).ReadToArray();
        }

        byte[] IProtectionPasswordRole.GetPasswordAttribute(string attributeName)
        {
            IConfigObject cpucommon = GetCpuCommon();
            // An empty array stands both for a missing CPU common and for a failed read.
            return cpucommon == null ? new byte[] { } : cpucommon.AttributeAccess.GetAnyAttribute<CoreBlob>(attributeName, new AttributeAccessCode(), new CoreBlob(new byte[] { })).ReadToArray();
        }

        void IProtectionPasswordRole.GenerateSalt()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            byte[] salt = m_ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.RngCryptoSalt, code, new CoreBlob(new byte[] { })).ReadToArray();
            // Only an empty or all-zero salt is replaced, and only when the read itself succeeded,
            // so a salt that could not be read is never overwritten.
            if (salt == null || salt.Length == 0 || salt.All(p => p == 0))
            {
                if (code.IsOkay)
                {
                    // The new buffer keeps the length of the stored one; e.g. 16 zero bytes become
                    // 16 random bytes.
                    salt = new byte[salt.Length];
                    using (RNGCryptoServiceProvider crytoRandomGenerator = new RNGCryptoServiceProvider())
                    {
                        crytoRandomGenerator.GetBytes(salt);
                    }

                    m_ConfigObject.AttributeAccess.SetAnyAttribute(ProtectionPasswordAttributes.RngCryptoSalt, new CoreBlob(salt));
                }
            }
        }

        bool IProtectionPasswordRole.IsPasswordsEmpty()
        {
            bool flag = false;
            IConfigObject cpuCommonObject = GetCpuCommon();
            if (cpuCommonObject != null)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                CoreBlob encryptedBlob = cpuCommonObject.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.EncryptedPassword1, code, new CoreBlob(new byte[] { }));
                // Only the first encrypted password is checked, and a failed read leaves the
                // result false.
                if (code.IsOkay && encryptedBlob.Length == 0)
                {
                    flag = true;
                }

            }
            return flag;
        }

        int IProtectionPasswordRole.GetPasswordAlgorithmVersion(byte[] passwordBuffer)
        {
            return CsiInterop.GetActivePasswordDigestAlgorithmVerion(passwordBuffer);
        }
        #endregion

        #region PrivateFunction
        private IConfigObject GetCpuCommon()
        {
            return m_NavigationUtilityHelper.GetSubModule(m_ConfigObject, cpuCommonType);
        }

        private IConfigObject GetPcCommon()
        {
            return m_NavigationUtilityHelper.GetPcCommon(m_ConfigObject);
        }

        private CoreBlob GetPcIndent()
        {
            CoreBlob pcIdent = new CoreBlob(new byte[] { });
            // The empty blob passed in is the default returned when the attribute cannot be read.
            pcIdent = m_ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.PcIdent, new AttributeAccessCode(), pcIdent);
            return pcIdent;
        }

        #region ResetAllAttributes
        private void ResetPasswords(byte[] value, IConfigObject cpucommon)
        {
            // Every password attribute receives the same value, so after a reset all stored
            // passwords are equal.
            foreach (string attributeName in ProtectionPasswordAttributes.PasswordAttributes)
            {
                cpucommon.AttributeAccess.SetAnyAttribute(attributeName, new CoreBlob(value));
            }

            foreach (string attributeName in ProtectionPasswordAttributes.PasswordConfirmationAttributes)
            {
                // Writing 0 marks each confirmation invalid, because IsPasswordsConfigured counts
                // only the value 1.
                cpucommon.AttributeAccess.SetAnyAttribute(attributeName, 0);
            }
        }
        #endregion

        private bool IsPasswordExtensionCapable()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            IConfigObject cpuCommon = GetCpuCommon();
            if (cpuCommon == null)
            {
                return false;
            }
            CoreBlob encryptedPassword1 = cpuCommon.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.EncryptedPassword1, code, new CoreBlob(new byte[] { }));
            CoreBlob encryptedPassword2 = cpuCommon.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.EncryptedPassword2, code, new CoreBlob(new byte[] { }));
            CoreBlob encryptedPassword3 = cpuCommon.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.EncryptedPassword3, code, new CoreBlob(new byte[] { }));
            // The OR short-circuits, so once one blob reports an active digest extension the later
            // blobs are not inspected.
            bool flag = CsiInterop.GetActivePasswordDigestExtension(encryptedPassword1.ReadToArray()) || CsiInterop.GetActivePasswordDigestExtension(encryptedPassword2.ReadToArray()) || CsiInterop.GetActivePasswordDigestExtension(encryptedPassword3.ReadToArray());
            // Only for failsafe cpu
            if (IsFailSafe())
            {
                CoreBlob encryptedPasswordFailsafe = cpuCommon.AttributeAccess.GetAnyAttribute<CoreBlob>(ProtectionPasswordAttributes.EncryptedPasswordFailsafe, code, new CoreBlob(new byte[] { }));
                flag = flag || CsiInterop.GetActivePasswordDigestExtension(encryptedPasswordFailsafe.ReadToArray());
            }
            // Capable only when the reads succeeded, the first encrypted password is non-empty and
            // no inspected digest has an active extension; e.g. an empty first password gives
            // false even when no extension is active.
            return code.IsOkay && encryptedPassword1.Length > 0 ? !flag : false;
        }
        private byte[] GetKey(IConfigObject configObject)
        {
            byte[] key = null;
            // The key provider is loaded through the given object's working context, but the key
            // is requested for the parent of this role's core object, and always as the asset
            // family key.
            IOmsKeyProvider provider = configObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider") as IOmsKeyProvider;
            ICoreObject core = m_ConfigObject.ConfigObject.CoreObject.GetParent();
            provider.GetCpuKey(core, OmsKeyType.AssetFamilyKey, out key);

            return key;
        }

        private byte[] GetKey(OmsKeyType key)
        {
            byte[] cpuKey = null;
            IOmsKeyProvider provider = m_ConfigObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider") as IOmsKeyProvider;
            ICoreObject core = m_ConfigObject.ConfigObject.CoreObject;
            // The key is requested for this role's own core object with the caller's key type;
            // whatever the provider writes to the out argument is returned.
            provider.GetCpuKey(core, key, out cpuKey);

            return cpuKey;
        }
        private bool GetAttributeIsPasswordExtentionCapable()
        {
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>(ProtectionPasswordAttributes.PasswordDigestWithoutExtensionCapable, new AttributeAccessCode(), false);
        }

        private int GetPossiblePasswordDigestAlgorithmVersion()
        {

            AttributeAccessCode code = new AttributeAccessCode();
            if (m_ConfigObject == null)
            {
                return c_DefaultAlgorithmVersion;
            }

            // Example: a successful read of 2 returns 2, while a failed read returns 1 even though
            // the read's default is 0.
            int PossiblePasswordDigestAlgorithmVersion = m_ConfigObject.AttributeAccess.GetAnyAttribute(AttributeNames.PossiblePasswordDigestAlgorithmVersion, code, 0);
            return code.IsOkay ? PossiblePasswordDigestAlgorithmVersion : c_DefaultAlgorithmVersion;
        }
        private bool IsFailSafe()
        {
            // Only a version of exactly 1 counts; the default 0 for a missing attribute gives
            // false.
            return 1 == m_ConfigObject.AttributeAccess.GetAnyAttribute<int>(ProtectionPasswordAttributes.Failsafe_Supported_F_Par_Version, new AttributeAccessCode(), 0);
        }

        private bool IsPasswordsConfigured(IConfigObject cpuCommon)
        {
            IAttributeAccess attributeAcess = cpuCommon.AttributeAccess;
            // One of the four confirmations equal to 1 is enough to count as configured.
            return attributeAcess.GetAnyAttribute<int>(ProtectionPasswordAttributes.PasswordConfirmationValid1, new AttributeAccessCode(), 99) == 1 ||
                   attributeAcess.GetAnyAttribute<int>(ProtectionPasswordAttributes.PasswordConfirmationValid2, new AttributeAccessCode(), 99) == 1 ||
                   attributeAcess.GetAnyAttribute<int>(ProtectionPasswordAttributes.PasswordConfirmationValid3, new AttributeAccessCode(), 99) == 1 ||
                  attributeAcess.GetAnyAttribute<int>(ProtectionPasswordAttributes.PasswordConfirmationValid4, new AttributeAccessCode(), 99) == 1;
            //when CpuCommon is newly installed, method GetAnyAttribute<int> will return invalid value becuase
            //the hardware object hasn't been created yet.
            //So here, default value 99 is used instead of 0, to ensure this method works properly.
        }

        #endregion
    }
}
