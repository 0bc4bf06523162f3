using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    /// <summary>
    /// Creates the helper that offers a PLC's access control configuration to openness (a service of the
    /// working context).
    /// </summary>
    internal class VelvoTroAccessControlConfigurationHelperFactory
    {
        internal VelvoTroAccessControlConfigurationHelper Create(IConfigObject cpuCommonModule)
        {
            return new VelvoTroAccessControlConfigurationHelper(cpuCommonModule);
        }
    }
}
