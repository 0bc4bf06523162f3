namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The tech smc service of the classic PLCs (implemented by MddServiceClassicTechSmc).
    /// </summary>
    public interface IMDDClassicServiceTechSMC : IMDDServiceTechSMC
    {
    }
}
