using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The callback of a download request: its result, the downloaded object and the activate
    /// responses of the device (PendingRequestDownloadObject.Callback).
    /// </summary>
    public delegate void DownloadObjectCBHandler(ServiceCBData callbackData, Object objectPtr, ActivateResponse[] responseList);
}
