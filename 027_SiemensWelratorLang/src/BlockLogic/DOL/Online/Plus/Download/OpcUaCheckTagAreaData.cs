/*
 * Carries only the download action of a user-defined tag area, which is all OpcUaChecker needs
 * from it.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckTagAreaData
    {
        public OpcUaCheckTagAreaData(PlusDownloadAction plusDownloadAction)
        {
            PlusDownloadAction = plusDownloadAction;
        }

        public PlusDownloadAction PlusDownloadAction { get; }
    }
}
