/*
 * Declares container lookups by owner: instance containers of data blocks, UDT instance containers
 * of blocks or tag tables, block instance containers of instance DBs, type containers of function
 * blocks and UDTs, the global container of a code block, and the FB information of a supervision
 * FB.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services
{
    /// <summary>
    /// Hands out the supervision containers of data blocks and tag tables (null where there is none).
    /// </summary>
    public interface ISupervisionContainerProvider
    {
        IInstSupervisionContainer GetInstSupervisionContainer(IDataBlock dataBlock);

        IUdtInstSupervisionContainer GetUdtInstSupervisionContainer(ICoreObject blockOrTagTable);

        IBlockInstSupervisionContainer GetBlockInstSupervisionContainer(ICoreObject instanceDb);

        IBlockTypeSupervisionContainer GetBlockTypeSupervisionContainer(ICoreObject functionBlock);

        IUdtTypeSupervisionContainer GetUdtTypeSupervisionContainer(ICoreObject udt);

        IGlobalSupervisionContainer GetGlobalSupervisionContainer(ICodeBlock codeBlock);

        ISupervisionFbInfos GetSupervisionFbInfos(ICodeBlock supervisionFb);
    }
}
