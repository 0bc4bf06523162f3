/*
 * Lists two download actions, Load as zero and Delete as one.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public enum DownloadAction
    {
        Load = 0,
        Delete = 1,
    }
}
