/*
 * Turns plain-text passwords into encrypted digests with a ProtectionPasswordAlgorithm built on
 * the given role, and stores them through that role. The role is both the algorithm's input and
 * the target of every write.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    class ProtectionAlgorithmManager : IProtectionAlgorithmManager
    {
        private readonly IProtectionPasswordRole m_ProtectionPasswordRole;
        private readonly IProtectionPasswordAlgorithm m_ProtectionPasswordAlgorithm;

        internal ProtectionAlgorithmManager(IConfigObject cpuConfigObject, IProtectionPasswordRole protectionPasswordRole)
        {
            // The CPU object is only checked for null and is not kept.
            if (cpuConfigObject == null)
            {
                throw new ArgumentNullException(nameof(cpuConfigObject));
            }

            m_ProtectionPasswordRole = protectionPasswordRole ?? throw new ArgumentNullException(nameof(protectionPasswordRole));
            m_ProtectionPasswordAlgorithm = new ProtectionPasswordAlgorithm(m_ProtectionPasswordRole);
        }

        void IProtectionAlgorithmManager.ResetAllPasswords()
        {
            // Resetting writes the digest computed for a null password into all attributes through
            // the role.
            m_ProtectionPasswordRole.ResetAllAttributes(m_ProtectionPasswordAlgorithm.GetEncryptedPassword(null));
        }

        byte[] IProtectionAlgorithmManager.GetPassword(string passwordValue)
        {
            // Returns the digest without storing it anywhere.
            return m_ProtectionPasswordAlgorithm.GetEncryptedPassword(passwordValue);
        }

        void IProtectionAlgorithmManager.SetPassword(string attributeName, string passwordValue)
        {
            // The named attribute receives the digest, not the plain text.
            m_ProtectionPasswordRole.SetPasswordAttribute(attributeName, m_ProtectionPasswordAlgorithm.GetEncryptedPassword(passwordValue));
        }
    }
}
