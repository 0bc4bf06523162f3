namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The mddservice tech hsc of the PLC languages (implemented or extended by IMDDPlusServiceTechHSC, MddServiceTechHsc).
    /// </summary>
    public interface IMDDServiceTechHSC
    {
    }
}
