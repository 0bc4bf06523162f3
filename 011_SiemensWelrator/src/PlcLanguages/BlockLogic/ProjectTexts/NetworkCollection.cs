namespace Siemens.Welrator.PlcLanguages.BlockLogic.ProjectTexts
{
    /// <summary>
    /// The networks of a block whose texts are project texts, as INetworkCollectionProvider hands
    /// them out; no caller reads a member.
    /// </summary>
    internal sealed class NetworkCollection
    {
    }
}
