namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mddservice tech bmc of the PLC languages (implemented by IMDDPlusServiceTechBMC, MddServiceTechBmc).
    /// </summary>
    public interface IMDDServiceTechBMC
    {

    }
}
