using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
    /// <summary>
    /// Hands a compiled block to the supervision container ident manager update service of the block's working
    /// context (registered under ProDiagPublicDlcIds.SupervisionContainerIdentManagerUpdateServiceDlcId); where the
    /// context has no such service there are no supervisions to update.
    /// </summary>
    public static class ProDiagUpdateService
    {
        public static void UpdateSupervisionContainerIdentManager(ICodeBlock codeBlock)
        {
            if (codeBlock?.CoreObject == null)
            {
                return;
            }
            codeBlock.CoreObject.TryLoadDlc<ISupervisionContainerIdentManagerUpdateService>(ProDiagPublicDlcIds.SupervisionContainerIdentManagerUpdateServiceDlcId)
                ?.UpdateIdentManager(codeBlock);
        }
    }
}
