using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    /// <summary>
    /// The protection access of a PLC (a service of the working context): after a module exchange it carries the
    /// password digests over to the new CPU, given the digest algorithm version of the old one
    /// ("ActiveDigestAlgorithmVersion") and whether its digests lacked the extension
    /// ("PasswordDigestWithoutExtensionCapable").
    /// </summary>
    internal interface IHwcnProtectionAccessFacade
    {
        void ExecuteExchangeActions(Dictionary<string, object> customArguments, ICoreObject cpu);
    }
}
