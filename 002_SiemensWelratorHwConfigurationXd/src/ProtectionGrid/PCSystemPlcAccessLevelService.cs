using System; 
using System.Security; 
using Siemens.Automation.CommonServices.Transactions;
using Siemens.Automation.ObjectFrame; 
using Siemens.Welrator.HwConfiguration.Basics.Basics; 
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness; 
using Siemens.Welrator.HwConfiguration.Basics.Utilities; 
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI; 
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.PlcAccessLevelService;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
 
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    internal class PCSystemPlcAccessLevelService : VelvoTroAccessLevelService
    {
        #region members

        /// <summary>
        /// Feedback domain that all user-facing errors thrown by this service are raised under.
        /// </summary>
        private const string feedbackDomain = "PlcAccessLevelProviderFeedback";

        private ICoreObject m_coreObject;
        private IConfigBase m_configObject;
        private IConfigObject m_smCommonObject;
        private IConfigObject m_cpuConfigObject;
        private IConfigObject m_commonObject;

        #endregion

        #region constructor
 
        /// <summary>
        /// A null core object leaves every field null; the public methods then return false or
        /// level 0 rather than throwing.
        /// </summary>
        internal PCSystemPlcAccessLevelService(ICoreObject coreObject)
        {
            if (coreObject != null)
            {
                m_coreObject = coreObject;
                m_configObject = coreObject.GetConfigObject();
                m_smCommonObject = ProtectionGridHelper.GetCommonObject(m_configObject); 
                m_cpuConfigObject = ProtectionGridHelper.GetCpu(m_configObject);
                if (m_cpuConfigObject != null)
                {
                    // The CPU's own common object is only tracked when the CPU supports addressing
                    // by runtime identifier; level and password writes then go to both objects.
                    if (ProtectionGridHelper.SupportsAddressingByRuntimeIdentifier(m_cpuConfigObject?.ConfigObject
                        .CoreObject))
                    {
                        m_commonObject = ProtectionGridHelper.GetCommonObject(m_cpuConfigObject?.ConfigObject);
                    }
                }
 
            }
        }
        #endregion
 
        #region reset plc protection level password
 
        /// <summary>
        /// reset password of the PLC
        /// </summary>
        /// <param name="protectionLevel">protection level for which the password has to be updated</param>
        /// <returns>true if reset password is successful otherwise false</returns>
        public bool ResetPassword(int protectionLevel)
        {
            if (m_coreObject == null)
                return false;
            // Without the common object there is no stored level to validate against, so the reset
            // is refused.
            if (m_smCommonObject == null)
                return false;
 
            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_InvalidProtectionLevel"); 
 
            var isFailSafe = false; 
            if (m_cpuConfigObject != null)
            {
                //check for isFailsafe
                isFailSafe = ProtectionGridHelper.IsFailSafe(m_cpuConfigObject);
            }
            // The level must pass both the general range check and the fail-safe specific check,
            // which depends on whether the CPU is fail-safe.
            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, isFailSafe))
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_InvalidProtectionLevel"); 
 
            uint prevProtectionlevel = m_smCommonObject.AttributeAccess
                .GetAnyAttribute<uint>("ProtectionLevel",
                    new AttributeAccessCode(), 0u);
            // The requested level is checked against the level currently stored, so a reset is
            // only accepted where it fits the active access level.
            ProtectionGridHelper.ValidateAccessLevelType(protectionLevel, isFailSafe, prevProtectionlevel);
            // A reset passes a null password and isReset true, which skips the duplicate check in
            // the per-object writers.
            return SetPassword(protectionLevel, null, true);
        }
 
        #endregion
 
        #region Plc protection level
 
        /// <summary>
        /// sets the plc protection level
        /// </summary>
        /// <param name="protectionLevel">It contains the protection level as an integer</param>
        /// <returns>true if the plc protection level is set to the plc otherwise false</returns>
        public bool SetPlcProtectionAccessLevel(int protectionLevel)
        {
            var isFailSafe = false;
            if (m_coreObject == null)
                return false;
 
            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_InvalidProtectionLevel"); 
 
            // Unlike the other methods this looks up the common object again instead of using the
            // one cached in the constructor.
            var smCommonObject =  ProtectionGridHelper.GetCommonObject(m_configObject);
            if (smCommonObject == null)
                return false;
            //check for isFailsafe
            if (m_cpuConfigObject != null)
            {
                isFailSafe = ProtectionGridHelper.IsFailSafe(m_cpuConfigObject);
            }
            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, isFailSafe))
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_InvalidProtectionLevel"); 
 
            // The old level is read before writing so the change can be logged and passwords for
            // levels no longer used can be cleared.
            var prevProtectionlevel = smCommonObject.AttributeAccess
                .GetAnyAttribute<uint>("ProtectionLevel",
                    new AttributeAccessCode(), 0u);
 
            var ret = new AttributeAccessCode();
            var ret1 = new AttributeAccessCode();
            // An active transaction is joined; otherwise a new one wraps both writes so they
            // commit together.
            if (((ITransactionManager)smCommonObject.ConfigObject.CoreObject.Persistence).IsTransactionActive)
            {
                ret = smCommonObject.AttributeAccess.SetAnyAttribute(
                    "ProtectionLevel", (uint) protectionLevel);
                if(m_commonObject != null)
                    ret1 = m_commonObject.AttributeAccess.SetAnyAttribute(
                        "ProtectionLevel", (uint)protectionLevel);
            }
            else
            {
                var transaction = smCommonObject.ConfigObject.CoreObject.Persistence.BeginTransaction(); 
                ret = smCommonObject.AttributeAccess.SetAnyAttribute(
                    "ProtectionLevel", (uint)protectionLevel); 
                if (m_commonObject != null)
                    ret1 = m_commonObject.AttributeAccess.SetAnyAttribute(
                        "ProtectionLevel", (uint)protectionLevel); 
                transaction.Commit();
            }
            // A log entry is only written when the level really changes, and it records whether
            // the main write succeeded.
            if (prevProtectionlevel != protectionLevel)
            {
                ProtectionGridHelper.LogAction(smCommonObject.ConfigObject, "ChangeProtectionLevel", ret.IsOkay,
                    prevProtectionlevel, (uint)protectionLevel);
            }
 
            if (isFailSafe)
            {
                // Level 5 on a fail-safe CPU clears passwords 1 to 5, since the fail-safe password
                // shares level 1 and earlier level passwords no longer apply.
                if (protectionLevel == 5)
                    //for failsafe resetting password of all level passwords becuase failsafe password = Level 1 and previously user 
                    //set all  level  password
                    ResetPasswordforFailseSafeProtection(protectionLevel);
                else
                {
                    /* 
                    *  for failsafe resetting password if user changed access level from FAILSAFE_ENABLED_LEVEL to level1/2/3
                    *  previous   Access Level FAILSAFE_ENABLED_LEVEL 
                    *  current    Access Level 1  to 3  
                    */
                    ResetPasswordWhenAccesslevelChanged(protectionLevel, prevProtectionlevel);
                }
            }
            else
            {
                /* 
                * for  resetting password  if user changed access level from level1/2/3 to level 0/4
                */
                ResetPasswordWhenAccesslevelChanged(protectionLevel, prevProtectionlevel);
            }
            // The CPU write only counts when the CPU object exists; otherwise the main write alone
            // decides the result.
            return  ret.IsOkay && (m_commonObject == null || ret1.IsOkay);
        }
 
 
        /// <summary>
        /// get the plc protection level
        /// </summary>
        /// <returns>returns the protection level for the PLC</returns>
        public int GetPlcProtectionAccessLevel()
        {
            uint protectionLevel = 0;
            if (m_smCommonObject != null)
                protectionLevel = m_smCommonObject.AttributeAccess
                    .GetAnyAttribute<uint>("ProtectionLevel",
                        new AttributeAccessCode(), 0u);
            // Returns 0 when no common object is present or the attribute is missing.
            return (int)protectionLevel;
        }
 
        /// <summary>
        /// resets the password of all protection levels if the plc is a failsafe Plc and prtection level is 4
        /// </summary>
        /// <param name="protectionLevel">It contains the protection level as an integer</param>
        private void ResetPasswordforFailseSafeProtection(int protectionLevel)
        {
            // Levels 1 up to the given level inclusive are reset; for 5 this covers 1, 2, 3 and 5,
            // with level 4 matching no case and writing nothing.
            for (var level = 1; level <= protectionLevel; level++)
            {
                SetPassword(level, null, true);
            }
        }
 
        /// <summary>
        /// resets the password to the lower access levels if the current protection level is changed to a lower level
        /// </summary>
        /// <param name="protectionLevel">It contains the protection level as an integer</param>
        /// <param name="prevProtectionlevel"> It contains the prevoius protection level</param>
        private void ResetPasswordWhenAccesslevelChanged(int protectionLevel, uint prevProtectionlevel)
        {
            // Only a drop in level clears passwords: from 3 down to 1 resets levels 1 and 2, and
            // the new level's own password is cleared too.
            if (protectionLevel < prevProtectionlevel)
            {
                for (var level = protectionLevel; level < prevProtectionlevel; level++)
                {
                    SetPassword(level, null, true);
                }
            }
        }
 
        #endregion
 
        #region set plc protection level password
 
        /// <summary>
        /// sets the password for the given protection level provided the protection level should be enabled
        /// </summary>
        /// <param name="protectionLevel">protection level on which the password has to be set</param>
        /// <param name="password">password which has to be set</param>
        /// <returns>true if password is successfully set otherwise false</returns>
        public bool SetPassword(int protectionLevel, SecureString password)
        {
            if (m_coreObject == null)
                return false;
 
            if (!ProtectionGridHelper.IsValidPlcProtectionLevel(protectionLevel))
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_InvalidProtectionLevel"); 
            // Surrounding whitespace is ignored for the empty check, so a password of spaces only
            // is rejected.
            var pwd = SecUtilities.SecureStringToString(password).Trim();
            if (string.IsNullOrEmpty(pwd))
                throw EngineeringExceptionFactory.EngineeringPasswordPolicyViolationException(
                    feedbackDomain, "OPN_PasswordIsEmpty");
 
            var passwordRulesValidator =
                new ProtectionAccessLevelPasswordRuleValidator(m_configObject.HwcnBasicsFacade.WorkingContext.DlcResolver
                    .Get<IPasswordRulesFactory>());
            // Complexity rules are checked on the original secure string, not the trimmed copy.
            passwordRulesValidator.ValidatePasswordRules(passwordRulesValidator.GetComplexPasswordRulesForPlusPlcs(),
                password); 
 
            var isFailSafe = false; 
            if (m_cpuConfigObject != null)
            {
                //check for isFailsafe
                isFailSafe = ProtectionGridHelper.IsFailSafe(m_cpuConfigObject);
            }
            if (!ProtectionGridHelper.CheckValidFailSafeProtectionLevel(protectionLevel, isFailSafe))
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_InvalidProtectionLevel"); 
 
            uint prevProtectionlevel = m_smCommonObject.AttributeAccess
                .GetAnyAttribute<uint>("ProtectionLevel",
                    new AttributeAccessCode(), 0u);
            ProtectionGridHelper.ValidateAccessLevelType(protectionLevel, isFailSafe, prevProtectionlevel);
            // Setting passes isReset false, so a password equal to one already used on another
            // level is rejected as a duplicate.
            return SetPassword(protectionLevel, password, false);
        }
 
        /// <summary>
        /// sets the password
        /// </summary>
        /// <param name="protectionLevel">It contains the protection level as an integer</param>
        /// <param name="password">It contains the password to be set</param>
        /// <param name="isReset">It indicated whether to set password or to reset the password</param>
        /// <returns>true if setting the password is successfully done otherwise false</returns>
        private  bool SetPassword(int protectionLevel, SecureString password, bool isReset)
        {
            // The module write runs first; a duplicate found there throws before the CPU object is
            // touched.
            var isSetPasswordForSMSuccess = SetPasswordForSM(protectionLevel, password, isReset);
            var isSetPasswordForCPUSuccess = true;
            if (m_cpuConfigObject != null && m_commonObject != null)
                isSetPasswordForCPUSuccess = SetPasswordForCpu(protectionLevel, password, isReset);
 
            return isSetPasswordForSMSuccess && isSetPasswordForCPUSuccess;
        }
 
        /// <summary>
        /// sets the password
        /// </summary>
        /// <param name="protectionLevel">It contains the protection level as an integer</param>
        /// <param name="password">It contains the password to be set</param>
        /// <param name="isReset">It indicated whether to set password or to reset the password</param>
        /// <returns>true if setting the password is successfully done otherwise false</returns>
        private  bool SetPasswordForSM(int protectionLevel, SecureString password, bool isReset)
        {
            var retVal = false;
            var passwordConfirmValidName = string.Empty;
            var isFailSafe = false;
            //check for isFailsafe
            if (m_cpuConfigObject != null)
            {
                isFailSafe = ProtectionGridHelper.IsFailSafe(m_cpuConfigObject);
            }
 
            // The module and the CPU use different keys, so the same password is encrypted
            // separately for each object.
            var key = ProtectionGridHelper.GetCpuKeyForWinac1500(m_smCommonObject.ConfigObject);
 
            var encryptedPassword = ProtectionGridHelper.EncryptPassword(password, key, m_smCommonObject);
 
            if (!isReset && ProtectionGridHelper.ComparePassword(m_smCommonObject.ConfigObject, protectionLevel, password,isFailSafe))
            {
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_DuplicatePassword"); 
            }
 
            switch (protectionLevel)
            {
                // On a fail-safe CPU each confirmation flag shifts up by one (level 1 uses flag 2)
                // because flag 1 belongs to the fail-safe password.
                case 1:
                    passwordConfirmValidName = isFailSafe ? "PasswordConfirmationValid2" : "PasswordConfirmationValid1";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_smCommonObject.ConfigObject, passwordConfirmValidName,
                        "EncryptedPassword1",
                        encryptedPassword, isReset);
                    break;
                case 2:
                    passwordConfirmValidName = isFailSafe ? "PasswordConfirmationValid3" : "PasswordConfirmationValid2";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_smCommonObject.ConfigObject, passwordConfirmValidName,
                        "EncryptedPassword2", 
                        encryptedPassword, isReset);
                    break;
                case 3:
                    passwordConfirmValidName = isFailSafe ? "PasswordConfirmationValid4" : "PasswordConfirmationValid3";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_smCommonObject.ConfigObject, passwordConfirmValidName,
                        "EncryptedPassword3", 
                        encryptedPassword, isReset);
                    break;
                // Level 5 stores the fail-safe password but marks confirmation flag 1, tying it to
                // the level-1 slot.
                case 5:
                    //in case of failsafe Level1 and 4 have the same password
                    //applying the same password to level-1
                    passwordConfirmValidName = "PasswordConfirmationValid1";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_smCommonObject.ConfigObject, passwordConfirmValidName,
                   "EncryptedPasswordFailsafe",
                   encryptedPassword, isReset);
                    break;
            }
 
            // Levels outside 1, 2, 3 and 5 match no case and return false without writing.
            return retVal;
        }
 
        private bool SetPasswordForCpu(int protectionLevel, SecureString password, bool isReset)
        {
            var retVal = false;
            var passwordConfirmValidName = string.Empty;
            var isFailSafe = false;
            //check for isFailsafe
            isFailSafe = ProtectionGridHelper.IsFailSafe(m_cpuConfigObject);
 
            var key = ProtectionGridHelper.GetCpuKey(m_cpuConfigObject.ConfigObject);
 
            var encryptedPassword = ProtectionGridHelper.EncryptPassword(password, key, m_commonObject);
 
            // The duplicate check runs against the CPU's own stored passwords as well as the
            // module's.
            if (!isReset && ProtectionGridHelper.ComparePassword(m_commonObject.ConfigObject, protectionLevel, password, isFailSafe))
            {
                throw new ConfigOpennessUserException(feedbackDomain, "OPN_DuplicatePassword");
            }
 
            switch (protectionLevel)
            {
                case 1:
                    passwordConfirmValidName = isFailSafe ? "PasswordConfirmationValid2" : "PasswordConfirmationValid1";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmValidName,
                        "EncryptedPassword1",
                        encryptedPassword, isReset);
                    break;
                case 2:
                    passwordConfirmValidName = isFailSafe ? "PasswordConfirmationValid3" : "PasswordConfirmationValid2";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmValidName,
                        "EncryptedPassword2",
                        encryptedPassword, isReset);
                    break;
                case 3:
                    passwordConfirmValidName = isFailSafe ? "PasswordConfirmationValid4" : "PasswordConfirmationValid3";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmValidName,
                        "EncryptedPassword3",
                        encryptedPassword, isReset);
                    break;
                case 5:
                    //in case of failsafe Level1 and 4 have the same password
                    //applying the same password to level-1
                    passwordConfirmValidName = "PasswordConfirmationValid1";
                    retVal = ProtectionGridHelper.SetPasswordAttribute(m_commonObject.ConfigObject, passwordConfirmValidName,
                   "EncryptedPasswordFailsafe",
                   encryptedPassword, isReset);
                    break;
            }
 
            return retVal;
        }
        #endregion
    }
}
