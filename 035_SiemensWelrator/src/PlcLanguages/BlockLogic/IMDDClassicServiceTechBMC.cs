namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The tech bmc service of the classic PLCs (implemented by MddServiceClassicTechBmc).
    /// </summary>
    public interface IMDDClassicServiceTechBMC : IMDDServiceTechBMC
    {
    }
}
