/*
 * A strategy that widens a download by acting on the given load context.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    internal interface IExpandDownloadStrategy
    {
        void ExpandDownload(IPlusLoadContext loadContext);
    }
}
