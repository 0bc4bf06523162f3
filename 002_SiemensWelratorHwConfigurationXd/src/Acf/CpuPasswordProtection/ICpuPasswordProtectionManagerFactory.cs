/*
 * Declares a factory that hands out password protection managers through a parameterless Create.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CpuPasswordProtection
{
    internal interface ICpuPasswordProtectionManagerFactory
    {
        ICpuPasswordProtectionManager Create();
    }
}
