namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The available-features service of the plus PLCs (implemented by MddServicePlusAvailableFeatures).
    /// </summary>
    public interface IMDDPlusServiceAvailableFeatures : IMDDServiceAvailableFeatures
    {
    }
}
