namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The tech hsc service of the classic PLCs (implemented by MddServiceClassicTechHsc).
    /// </summary>
    public interface IMDDClassicServiceTechHSC : IMDDServiceTechHSC
    {
    }
}
