using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services
{
    /// <summary>
    /// The supervision manager DLC: the type and instance supervisions of blocks, UDTs and data blocks.
    /// </summary>
    public interface ISupervisionManager : IProDiagServiceProvider
    {
        IEnumerable<IBlockTypeSupervision> GetBlockTypeSupervisionsForBlock(ICoreObject block);
        IBlockTypeSupervision CreateEmptyBlockTypeSupervision(ICoreObject block, bool notify);
        IEnumerable<IUdtTypeSupervision> GetUdtTypeSupervisionsForUdt(ICoreObject udt);
        IUdtTypeSupervision CreateEmptyUdtTypeSupervision(ICoreObject udt, SupervisionType supervisionType, string startMemberFullPath, bool notify);
        void CreateAllInstSupervisionsOfDataBlock(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionContainerRecreationInfo recreationInfo, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionRecreationErrorHandler errorHandler);
        /// <summary>Creates the instance supervisions of the data block from the supervisions of its type.</summary>
        void CreateAllInstSupervisionsOfDataBlock(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock);
        IEnumerable<IBlockInstSupervision> GetAllBlockInstSupervisionsOfDataBlock(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock);
        /// <summary>The core object of the supervision FB assigned to the instance data block, or null.</summary>
        ICoreObject GetAssignedSupervisionFbCoreObject(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock);
        /// <summary>Assigns the supervision FB to the instance data block (null clears the assignment).</summary>
        void SetSupervisionFbOfInstance(ICoreObject supervisionFb, Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock);
        IEnumerable<IBlockInstSupervisionContainer> GetAllBlockInstSupervisionContainerForSupervisionFb(ICoreObject supervisionFb);
        IEnumerable<IUdtInstSupervisionGroup> GetAllUdtInstSupervisionGroupsForSupervisionFb(ICoreObject supervisionFb);
        void CreateAllUdtInstSupervisionsForAllContainedUdtInstances(ICoreObject blockOrTagTable, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionContainerRecreationInfo recreationInfo, Siemens.Welrator.Lang.Openness.ProDiag.IInstSupervisionRecreationErrorHandler errorHandler);
    }
}
