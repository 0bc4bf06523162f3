/*
 * Collects work memory sizes for four cases, download and delete of code and data, through one add
 * method each; Get hands out a uint array.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Manage work memory sizes while trying downloads
    /// </summary>
    internal interface IWMSizes
    {
        uint[] Get();
        void AddDownloadCodeWMSizeToArray(WorkMemorySize wm);
        void AddDownloadDataWMSizeToArray(WorkMemorySize wm);
        void AddDeleteCodeWMSizeToArray(WorkMemorySize wm);
        void AddDeleteDataWMSizeToArray(WorkMemorySize wm);
    }
}
