using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Extensions;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OnlineAccess.Proxy.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Diagnose;
using SimaticOms = Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Features.ClientServerFeature;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Defines a contract for detecting oms connection loss.
    /// </summary>
    internal interface IPlusCheckBeforeDownloadConnectionLossHandler
    {
        /// <summary>
        /// Handles the loss of the given connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        void OnConnectionLoss(IOMSConnection connection);
    }
}
