/*
 * Role exposing one bool for each SupportedRedundancy flag except None, so supported kinds can be
 * read without bit masks.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService
{
    internal interface ISupportedRedundancyRole
    {
        bool NotNormConform { get; }
        bool NormConform { get; }
        bool S1 { get; }
        bool SwitchedS1 { get; }
        bool S2 { get; }
        bool S2IDevice { get; }
        bool R1 { get; }
        bool R2 { get; }
    }
}
