using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services
{
    /// <summary>
    /// The supervision manager DLC: the type and instance supervisions of blocks, UDTs and data blocks.
    /// </summary>
    public interface ISupervisionManager
    {
        IEnumerable<IBlockTypeSupervision> GetBlockTypeSupervisionsForBlock(ICoreObject block);
        IBlockTypeSupervision CreateEmptyBlockTypeSupervision(ICoreObject block, bool notify);
        IEnumerable<IUdtTypeSupervision> GetUdtTypeSupervisionsForUdt(ICoreObject udt);
        IUdtTypeSupervision CreateEmptyUdtTypeSupervision(ICoreObject udt, SupervisionType supervisionType, string startMemberFullPath, bool notify);
        void CreateAllInstSupervisionsOfDataBlock(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionContainerRecreationInfo recreationInfo, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionRecreationErrorHandler errorHandler);
        void CreateAllUdtInstSupervisionsForAllContainedUdtInstances(ICoreObject blockOrTagTable, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionContainerRecreationInfo recreationInfo, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionRecreationErrorHandler errorHandler);
    }
}
