/*
 * Checks a CPU's protection passwords and rewrites them when they are empty or were made with an
 * older algorithm version. The service reads attributes from the CPU common object and takes
 * password values, capabilities and algorithm versions from a password role. Every write goes
 * through the algorithm manager's SetPassword with a null value. The factory builds the role and
 * manager for the CPU found from the CPU common object. Both public operations first require an
 * accepted protection level, either level 1 or level 5 on a fail-safe CPU.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    public class ProtectionPasswordUpdateService : IProtectionPasswordUpdateService
    {
        private IProtectionPasswordRole m_protectionAccessRole;
        private IProtectionAlgorithmManager m_protectionManager;
        private IConfigBase m_CpuCommon;

        internal ProtectionPasswordUpdateService(IConfigBase cpuCommon, IProtectionPasswordRole protectionAccessRole, IProtectionAlgorithmManager protectionManager)
        {
            m_protectionAccessRole = protectionAccessRole;
            m_protectionManager = protectionManager;
            m_CpuCommon = cpuCommon;
        }

        bool IProtectionPasswordUpdateService.IsEmptyPasswordExist()
        {
            return this.ValidateConfigEmptyProtectionPassword();
        }

        /// <summary>
        /// Acts only on a legacy CPU that has no password configured and an accepted level. Each
        /// password attribute that exists on the CPU and is empty is then passed to SetPassword
        /// with null, and missing attributes are skipped.
        /// </summary>
        void IProtectionPasswordUpdateService.SetDefaultPassword()
        {
            if (this.ValidateConfigEmptyProtectionPassword())
            {
                foreach (var passwordAttributeName in ProtectionPasswordAttributes.PasswordAttributes)
                {
                    if (this.IsPasswordEmpty(passwordAttributeName))
                    {
                        this.m_protectionManager.SetPassword(passwordAttributeName, null);
                    }
                }
            }
        }

        void IProtectionPasswordUpdateService.UpgradeProtectionAlgorithm()
        {
            // Example: with master data algorithm version 3, a stored password tagged with version
            // 2 is rewritten, while one tagged with version 3 and any empty attribute are left
            // alone.
            if (IsValidProtectionAccessLevel())
            {
                /* if algorithm version is greater than the default password with new algorithm
                 * then we should rehash it with the new algorithm */
                foreach (var passwordAttributeName in ProtectionPasswordAttributes.PasswordAttributes)
                {
                    if (m_protectionAccessRole.GetPasswordAttribute(passwordAttributeName).Length != 0)
                    {
                        var passwordValue = m_protectionAccessRole.GetPasswordAttribute(passwordAttributeName);
                        var MasterDataAlgorithmVersion = m_protectionAccessRole.GetAlgorithmVersion();
                        var passwordAlgorithmVersion = m_protectionAccessRole.GetPasswordAlgorithmVersion(passwordValue);

                        if (MasterDataAlgorithmVersion > passwordAlgorithmVersion)
                        {
                            this.m_protectionManager.SetPassword(passwordAttributeName, null);
                        }
                    }
                }
            }
        }

        private bool IsPasswordEmpty(string attributeName)
        {
            // An attribute absent from the CPU counts as not empty, so it never triggers the
            // empty-password path.
            return this.IsPasswordAttributeAvailable(attributeName) && m_protectionAccessRole.GetPasswordAttribute(attributeName).Length == 0;
        }

        private bool ValidateConfigEmptyProtectionPassword()
        {
            // True only when all three legacy conditions hold and at least one available password
            // attribute is empty; the loop stops at the first such attribute.
            if (this.IsLegacyPlcWithDefaultAccessLevel())
            {
                foreach (var passwordAttributeName in ProtectionPasswordAttributes.PasswordAttributes)
                {
                    if (this.IsPasswordEmpty(passwordAttributeName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsLegacyPlcWithDefaultAccessLevel()
        {
            return !m_protectionAccessRole.IsPasswordDigestWithoutExtentionCapable()
                 && m_protectionAccessRole.IsNoPasswordsConfigured()
                 && this.IsValidProtectionAccessLevel();
        }

        private bool IsPasswordAttributeAvailable(string passwordAttributeName)
        {
            AttributeAccessCode access = new AttributeAccessCode();
            // The default blob value is discarded, and only the access code decides availability.
            m_CpuCommon.AttributeAccess.GetAnyAttribute(
                passwordAttributeName,
                access,
                new CoreBlob(new byte[0]));
            return access.IsOkay;
        }

        private bool IsValidProtectionAccessLevel()
        {
            AttributeAccessCode access = new AttributeAccessCode();
            var protectionAccessLevel = m_CpuCommon.AttributeAccess.GetAnyAttribute(
                    "ProtectionLevel",
                    access,
                    (uint)0);
            // An unreadable ProtectionLevel rejects the CPU. A readable one is accepted at level
            // 1, or at level 5 only when IsFailSafe also holds, and any other level is rejected.
            if (access.IsOkay)
            {
                //For FailSafe 
                if (this.IsFailSafe() && protectionAccessLevel == 5u)
                {
                    return true;
                }

                return protectionAccessLevel == 1u;
            }
            return false;
        }

        internal bool IsFailSafe()
        {
            var access = new AttributeAccessCode();
            var isFailSafe =
                m_CpuCommon.AttributeAccess.GetAnyAttribute("Failsafe_Supported_F_Par_Version", access, (uint)0);
            // Only the exact value 1 counts as fail-safe; a missing attribute or any other value
            // returns false.
            if (access.IsOkay && isFailSafe == 1)
            {
                return true;
            }
            return false;
        }
    }

    public class ProtectionPasswordUpdateServiceFactory : IProtectionPasswordUpdateServiceFactory
    {
        /// <summary>
        /// The service reads attributes from the CPU common config object. The role and manager are
        /// built for the CPU that NavigationUtilities.GetCpu returns for it.
        /// </summary>
        IProtectionPasswordUpdateService IProtectionPasswordUpdateServiceFactory.GetPasswordUpdateService(ICoreObject cpuCommon)
        {
            if (cpuCommon == null)
            {
                throw new ArgumentNullException(nameof(cpuCommon));
            }
            var cpuCommonConfigObj = cpuCommon.GetConfigObject();
            IConfigObject cpu = NavigationUtilities.GetCpu(cpuCommonConfigObj);
            var protectionAccessRole = new ProtectionPasswordRole(cpu);
            var protectionManager = new ProtectionAlgorithmManager(cpu, protectionAccessRole);
            return new ProtectionPasswordUpdateService(cpuCommonConfigObj.ConfigObject, protectionAccessRole, protectionManager);
        }
    }
}
