/*
 * Builds the protection password helpers around a fixed CPU config object. Each call returns new
 * instances. An exchanger pairs a role for the CPU passed in with an algorithm manager built on
 * the stored object and that same role, while a generator uses only the stored object.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    internal class ProtectionPasswordFactory : IProtectionPasswordFactory
    {
        private readonly IConfigObject m_ConfigObject;

        internal ProtectionPasswordFactory(IConfigObject cpuConfigObject)
        {
            // A null CPU throws at construction rather than when a helper is created.
            m_ConfigObject = cpuConfigObject ?? throw new ArgumentNullException(nameof(cpuConfigObject));
        }

        IProtectionPasswordExchanger IProtectionPasswordFactory.CreateProtectionPasswordExchanger(IConfigObject cpu)
        {
            var protectionPasswordRole = new ProtectionPasswordRole(cpu);
            return new ProtectionPasswordExchanger(protectionPasswordRole, new ProtectionAlgorithmManager(m_ConfigObject, protectionPasswordRole), new AlgorithmExchangeResolver());
        }

        IProtectionPasswordGenerator IProtectionPasswordFactory.CreateProtectionPasswordGenerator()
        {
            return new ProtectionPasswordGenerator(m_ConfigObject);
        }
    }
}
