namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mddservice tech smc of the PLC languages (implemented or extended by IMDDPlusServiceTechSMC, MddServiceTechSmc).
    /// </summary>
    public interface IMDDServiceTechSMC
    {
    }
}
