/*
 * Two int getters extending IMDDServiceTechSMC; neither can be set.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IMDDPlusServiceTechSMC : IMDDServiceTechSMC
    {
        int TfpSMCMaxWeight { get; }
        int TfpSMCMaxExtWeight { get; }
    }
}
