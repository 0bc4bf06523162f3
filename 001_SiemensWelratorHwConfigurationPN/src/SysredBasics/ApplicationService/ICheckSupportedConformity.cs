/*
 * Public contract with a single check that reports whether the configuration is valid.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.ApplicationService
{
    public interface ICheckSupportedConformity
    {
        bool IsConfigurationValid();
    }
}
