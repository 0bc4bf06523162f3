using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal sealed partial class PlusLoadContextData
    {
        /// <summary>
        /// A block among the items of a download; the download and the re-initialisation check tell the
        /// blocks apart from the other items (events, areas, tag tables ...) by it.
        /// </summary>
        internal interface IPlusDownloadBlock : IPlusDownloadItem
        {
        }
    }
}
