/*
 * Each extension method finds the supervision container provider of the given object's working
 * context and asks it for one kind of container: instance supervisions of a data block,
 * supervisions of PLC data type instances in a block or tag table, the supervision FB of an
 * instance DB, or the type containers of a function block or data type. Every step passes null on,
 * so a null object, an object without a working context, or a supervision manager that is not an
 * IProDiagServiceProvider all yield null instead of throwing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
    /// <summary>
    /// The supervision containers of a data block or tag table, handed out by the supervision manager of the object's
    /// working context (null where the object has none).
    /// </summary>
    public static class SupervisionContainerExtensions
    {
        public static IInstSupervisionContainer GetInstSupervisionContainer(this IDataBlock dataBlock)
        {
            // The provider is looked up through the block's core object, but the data block itself
            // is handed to it; a null block gives a null core object and so a null result.
            return ContainerProvider(dataBlock?.CoreObject)?.GetInstSupervisionContainer(dataBlock);
        }

        public static IUdtInstSupervisionContainer GetUdtInstSupervisionContainer(this ICoreObject blockOrTagTable)
        {
            return ContainerProvider(blockOrTagTable)?.GetUdtInstSupervisionContainer(blockOrTagTable);
        }

        public static IBlockInstSupervisionContainer GetBlockInstSupervisionContainer(this ICoreObject instanceDb)
        {
            return ContainerProvider(instanceDb)?.GetBlockInstSupervisionContainer(instanceDb);
        }

        public static IBlockTypeSupervisionContainer GetBlockTypeSupervisionContainer(this ICoreObject functionBlock)
        {
            return ContainerProvider(functionBlock)?.GetBlockTypeSupervisionContainer(functionBlock);
        }

        public static IUdtTypeSupervisionContainer GetUdtTypeSupervisionContainer(this ICoreObject udt)
        {
            return ContainerProvider(udt)?.GetUdtTypeSupervisionContainer(udt);
        }

        private static ISupervisionContainerProvider ContainerProvider(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }
            // The "as" cast gives null when the resolved supervision manager does not also serve
            // as an IProDiagServiceProvider, and the final "?." then turns that into a null
            // provider.
            return (CoreExtensions.GetWorkingContext(coreObject)?.DlcResolver.Get<ISupervisionManager>() as IProDiagServiceProvider)?.SupervisionContainerProvider;
        }
    }
}
