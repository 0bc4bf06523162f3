namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Features
{
    /// <summary>
    /// The client server feature of the PLC languages (named by IPlusCheckBeforeDownloadConnectionLossHandler).
    /// </summary>
    public class ClientServerFeature
    {
    }
}
