using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The online-state-changed provider of the PLC languages: the framework's provider, with an H-system reported through its units.
    /// </summary>
    public interface ISplOnlineStateChangedProvider : IOnlineStateChangedProvider
    {
    }
}
