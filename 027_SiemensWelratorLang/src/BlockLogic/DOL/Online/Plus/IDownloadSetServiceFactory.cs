/*
 * Declares one member that yields an IDownloadSetService for a given offline target core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    internal interface IDownloadSetServiceFactory
    {
        IDownloadSetService GetOrCreateDownloadSetService(ICoreObject offlineTarget);
    }
}
