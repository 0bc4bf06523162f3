/*
 * Sets, resets and computes password digests for a configuration object by passing each call
 * straight to a protection algorithm manager.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    class ProtectionPasswordGenerator : IProtectionPasswordGenerator
    {
        private readonly IProtectionAlgorithmManager m_AlgorithmManager;

        public ProtectionPasswordGenerator(IConfigObject configObject)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException(nameof(configObject));
            }

            // Builds the default manager with a role for the same configuration object.
            m_AlgorithmManager = new ProtectionAlgorithmManager(configObject, new ProtectionPasswordRole(configObject));
        }

        public ProtectionPasswordGenerator(IProtectionAlgorithmManager protectionAlgorithmManager)
        {
            // Accepts a ready manager, so a different implementation can be supplied in place of
            // the default one.
            m_AlgorithmManager = protectionAlgorithmManager ?? throw new ArgumentNullException(nameof(protectionAlgorithmManager));
        }

        /// <summary>
        /// Each method returns or writes exactly what the manager does, with no checks of its own.
        /// </summary>
        void IProtectionPasswordGenerator.SetPassword(string attributeName, string passwordValue)
        {
            m_AlgorithmManager.SetPassword(attributeName, passwordValue);
        }

        void IProtectionPasswordGenerator.ResetAllPasswords()
        {
            m_AlgorithmManager.ResetAllPasswords();
        }

        byte[] IProtectionPasswordGenerator.GetPassword(string passwordValue)
        {
            return m_AlgorithmManager.GetPassword(passwordValue);
        }
    }
}
