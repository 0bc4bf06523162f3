using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The event handler which is fired after block is downloaded, in ESTEP project
    /// regarding to the StepLib this will occur after Siemens.Automation.CommonServices.Service.StepEngineering.Block.ProcUnitDownloadedLif
    ///</summary>
    [PublicUse]
    public delegate void BlockDownloaded();
}
