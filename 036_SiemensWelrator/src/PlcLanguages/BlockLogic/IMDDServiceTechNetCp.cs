namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mddservice tech net cp of the PLC languages (implemented or extended by IMDDPlusServiceTechNetCp, MddServiceTechNetCp).
    /// </summary>
    public interface IMDDServiceTechNetCp
    {
    }
}
