namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The tech net cp service of the classic PLCs (implemented by MddServiceClassicTechNetCp).
    /// </summary>
    public interface IMDDClassicServiceTechNetCp : IMDDServiceTechNetCp
    {
    }
}
