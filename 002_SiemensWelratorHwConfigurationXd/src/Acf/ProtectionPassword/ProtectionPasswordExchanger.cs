/*
 * Decides, when the firmware changes, whether the configured protection passwords can be kept or
 * must be reset. The six-argument Exchange stores the versions and extension-capability flags in
 * fields. CheckCompatibilityMode then reads them together with the resolver's exchange state and
 * the role's password status, and a Reset result clears all passwords through the algorithm
 * manager. The other two overloads reset directly, from a given mode or from an empty-password
 * check, and use none of the stored fields.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    class ProtectionPasswordExchanger : IProtectionPasswordExchanger
    {
        /// <summary>
        /// These fields are filled only by the six-argument Exchange and read only by
        /// CheckCompatibilityMode, so each call overwrites the values of the one before.
        /// </summary>
        private string m_PrevFwVersion;
        private string m_CurrFwVersion;
        private string[] m_AutoUpgradableVersion;
        private string[] m_AutoUpgradablePreviousVersion;
        private bool m_IsPreviousPasswordExtentionCapabilityExtended;
        private bool m_IsPreviousVersionPasswordExtentionCapable;
        private bool m_IsCurrentVersionPasswordExtentionCapable;

        private readonly IProtectionPasswordRole m_ProtectionPasswordRole;
        private readonly IProtectionAlgorithmManager m_ProtectionAlgorithmManager;
        private readonly IAlgorithmExchangeResolver m_AlgorithmExchangeResolver;

        internal ProtectionPasswordExchanger(IProtectionPasswordRole protectionPasswordRole, IProtectionAlgorithmManager protectionAlgorithmManager, IAlgorithmExchangeResolver algorithmExchangeResolver)
        {
            m_ProtectionPasswordRole = protectionPasswordRole ?? throw new ArgumentNullException(nameof(protectionPasswordRole));
            m_ProtectionAlgorithmManager = protectionAlgorithmManager ?? throw new ArgumentNullException(nameof(protectionAlgorithmManager));
            m_AlgorithmExchangeResolver = algorithmExchangeResolver ?? throw new ArgumentNullException(nameof(algorithmExchangeResolver));
        }

        void IProtectionPasswordExchanger.Exchange(string preFwVersion, string curFwVersion, string[] autoUpgradableVersion, string[] autoUpgradablePreviousVersion, bool isPreviousVersionPasswordExtentionCapable,
            bool isCurrentVersionPasswordExtentionCapable)
        {
            m_PrevFwVersion = preFwVersion;
            m_CurrFwVersion = curFwVersion;
            m_AutoUpgradableVersion = autoUpgradableVersion;
            m_AutoUpgradablePreviousVersion = autoUpgradablePreviousVersion;
            // True when both versions have the same extension capability, whether both are capable
            // or neither is.
            m_IsPreviousPasswordExtentionCapabilityExtended = isPreviousVersionPasswordExtentionCapable == isCurrentVersionPasswordExtentionCapable;
            m_IsCurrentVersionPasswordExtentionCapable = isCurrentVersionPasswordExtentionCapable;
            m_IsPreviousVersionPasswordExtentionCapable = isPreviousVersionPasswordExtentionCapable;
            if (CheckCompatibilityMode() == CompatibilityMode.Reset)
            {
                m_ProtectionAlgorithmManager.ResetAllPasswords();
            }
        }

        void IProtectionPasswordExchanger.Exchange(CompatibilityMode compatibilityMode)
        {
            if (compatibilityMode == CompatibilityMode.Reset)
            {
                m_ProtectionAlgorithmManager.ResetAllPasswords();
            }
        }

        void IProtectionPasswordExchanger.Exchange(CompatibilityMode compatibilityMode, bool CheckForEmptyPasswords)
        {
            // Resets only when the caller asks for the check and the role reports the passwords as
            // empty.
            if (CheckForEmptyPasswords && m_ProtectionPasswordRole.IsPasswordsEmpty())
            {
                m_ProtectionAlgorithmManager.ResetAllPasswords();
            }
        }

        private CompatibilityMode CheckCompatibilityMode()
        {
            // Upgrade and Compatible states are refined below by capability and configured
            // passwords; Downgrade and FasterUpgrade always reset; every other state keeps the
            // passwords.
            AlgorithmExchangeState state = m_AlgorithmExchangeResolver.GetAlgorithmExchangeState(m_PrevFwVersion, m_CurrFwVersion, m_AutoUpgradableVersion);
            if (state == AlgorithmExchangeState.Upgrade || state == AlgorithmExchangeState.Compatible)
            {
                if (!m_IsPreviousPasswordExtentionCapabilityExtended)
                {
                    // With more than one auto-upgradable version the first is used, otherwise the
                    // first previous one; for example ["A", "B"] gives "A", while ["A"] falls back
                    // to the previous list, which must then hold at least one entry.
                    string autoUpgradableVersion = m_AutoUpgradableVersion.Length > 1 ? m_AutoUpgradableVersion[0] : m_AutoUpgradablePreviousVersion[0];
                    // Becoming capable keeps the passwords when the previous firmware is not newer
                    // than that version.
                    if (m_IsCurrentVersionPasswordExtentionCapable && new FwVersion(m_PrevFwVersion).CompareTo(autoUpgradableVersion) != FwVersion.CompareResults.Greater)
                    {
                        return CompatibilityMode.Compatible;
                    }

                    // Losing the capability while the current firmware is newer forces a reset.
                    if (m_IsPreviousVersionPasswordExtentionCapable && new FwVersion(m_CurrFwVersion).CompareTo(m_PrevFwVersion) == FwVersion.CompareResults.Greater)
                    {
                        return CompatibilityMode.Reset;
                    }
                }

                // When the capabilities match, or neither check above applied, passwords are kept
                // only if at least one is configured.
                if (!m_ProtectionPasswordRole.IsNoPasswordsConfigured())
                {
                    return CompatibilityMode.Compatible;
                }

                return CompatibilityMode.Reset;
            }
            else if (state == AlgorithmExchangeState.Downgrade || state == AlgorithmExchangeState.FasterUpgrade)
            {
                return CompatibilityMode.Reset;
            }

            return CompatibilityMode.Compatible;
        }
    }
}
