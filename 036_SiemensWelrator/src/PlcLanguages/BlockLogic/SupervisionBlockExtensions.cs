/*
 * Extension methods that fetch supervision containers and supervision FB infos for data and code
 * blocks. Data block lookups go through the block's core object. Code block lookups go through
 * ContainerProvider, which resolves the supervision manager from the core object's working
 * context.
 */
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The supervision containers of data and code blocks, handed out by the supervision manager of the block's
    /// working context (null where the block has none).
    /// </summary>
    public static class SupervisionBlockExtensions
    {
        public static IBlockInstSupervisionContainer GetBlockInstSupervisionContainer(this IDataBlock dataBlock)
        {
            // Returns null for a null data block; otherwise the core object's own extension does
            // the lookup.
            return dataBlock?.CoreObject.GetBlockInstSupervisionContainer();
        }

        public static IUdtInstSupervisionContainer GetUdtInstSupervisionContainer(this IDataBlock dataBlock)
        {
            return dataBlock?.CoreObject.GetUdtInstSupervisionContainer();
        }

        public static IGlobalSupervisionContainer GetGlobalSupervisionContainer(this ICodeBlock codeBlock)
        {
            // Returns null when no provider can be resolved, so callers need not check the block
            // first.
            return ContainerProvider(codeBlock)?.GetGlobalSupervisionContainer(codeBlock);
        }

        public static ISupervisionFbInfos GetSupervisionFbInfos(this ICodeBlock supervisionFb)
        {
            return ContainerProvider(supervisionFb)?.GetSupervisionFbInfos(supervisionFb);
        }

        private static ISupervisionContainerProvider ContainerProvider(ICodeBlock codeBlock)
        {
            if (codeBlock?.CoreObject == null)
            {
                return null;
            }
            // Each null-conditional step yields null when the working context or supervision
            // manager is missing.
            return CoreExtensions.GetWorkingContext(codeBlock.CoreObject)?.DlcResolver.Get<ISupervisionManager>()?.SupervisionContainerProvider;
        }
    }
}
