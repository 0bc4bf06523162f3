namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The library service of the classic PLCs (implemented by MddServiceClassicLibrary).
    /// </summary>
    public interface IMDDClassicServiceLibrary : IMDDServiceLibrary
    {
    }
}
