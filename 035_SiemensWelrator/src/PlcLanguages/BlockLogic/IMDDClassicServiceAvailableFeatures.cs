namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The available features service of the classic PLCs (implemented by MddServiceClassicAvailableFeatures).
    /// </summary>
    public interface IMDDClassicServiceAvailableFeatures : IMDDServiceAvailableFeatures
    {
    }
}
