using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The callback of the end of a download sequence: its result and the activate responses of the
    /// device (PendingRequestEndSequence.Callback).
    /// </summary>
    public delegate void EndSequenceCBHandler(ServiceCBData callbackData, ActivateResponse[] responseList);
}
