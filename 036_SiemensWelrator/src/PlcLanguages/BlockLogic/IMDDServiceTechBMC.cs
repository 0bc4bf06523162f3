namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mddservice tech bmc of the PLC languages (implemented or extended by IMDDPlusServiceTechBMC, MddServiceTechBmc).
    /// </summary>
    public interface IMDDServiceTechBMC
    {
    }
}
