/*
 * Public repository contract that gives the supported redundancy flags and a norm-conformity flag.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository
{
    public interface ICheckSupportedConformityRepository
    {
        SupportedRedundancy SupportedConfigs { get; }
        bool NormConform { get; }
    }
}
