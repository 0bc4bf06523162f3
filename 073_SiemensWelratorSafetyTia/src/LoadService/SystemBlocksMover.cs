/*
 * Sorts uploaded non-FOB failsafe blocks into the CPU's failsafe program folders, going by the
 * identity the online block reports. Four independent predicates on that identity decide the
 * target: the safety-compiler-generated, I/O data, communication data or resource folder. Each
 * match triggers its own move, in that fixed order. The resource-folder rule also depends on the
 * CPU's software units.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class SystemBlocksMover : UploadTransformerBase
    {
        public SystemBlocksMover(IFailsafeObjectFactory fObjectFactory)
            : base(fObjectFactory)
        {
        }

        protected override Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid, IFBlock fBlock)
        {
            IFOnlineBlock onlineBlock = failsafeOnlineService.GetOnlineBlockFromEsOnlineTree(onlineBlockRid.RID);

            // Blocks flagged IsFob are left where they are.
            if (!fBlock.IsFob)
            {
                // The checks are not exclusive, and each move wraps the single block in a new
                // list. When several match, the last move decides the folder. For example, a
                // SafetySystem database named IOData matches both the compiler rule and the I/O
                // rule, so it ends up in the I/O data folder.
                if (NeedsToBePlacedInSafetyCompilerBlocksFolderFor(onlineBlock.FBlockIdentity))
                {
                    fBlock.FCpu.ProgamBlockFolder.MoveBlocksToFolder(new List<IFBlock>{fBlock}, FailsafeProgramFolderType.SafetyCompilerGeneratedBlocks);
                }

                if (NeedsToBePlacedInSafetyIODataBlocksFolderFor(onlineBlock.FBlockIdentity))
                {
                    fBlock.FCpu.ProgamBlockFolder.MoveBlocksToFolder(new List<IFBlock> {fBlock}, FailsafeProgramFolderType.SafetyIODataBlks);
                }

                if (NeedsToBePlacedInSafetyCommunicationDataBlocksFolderFor(onlineBlock.FBlockIdentity))
                {
                    fBlock.FCpu.ProgamBlockFolder.MoveBlocksToFolder(new List<IFBlock> { fBlock }, FailsafeProgramFolderType.SafetyCommunicationDataBlks);
                }

                if (NeedsToBePlacedInSafetyResourceFolderFor(fBlock, onlineBlock.FBlockIdentity))
                {
                    fBlock.FCpu.ProgamBlockFolder.MoveBlocksToFolder(new List<IFBlock> { fBlock }, FailsafeProgramFolderType.SafetyResourceBlks);
                }
            }

            return new Error();
        }
        
        private bool NeedsToBePlacedInSafetyResourceFolderFor(IFBlock fBlock, Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.FBlockIdentity fBlockIdentity)
        {
            // This is true only when some software unit is a safety host but not the
            // system-library host, and the block is WriteData or ReadData. Without such a unit,
            // those blocks stay out of the resource folder.
            return fBlock.FCpu.GetAllSoftwareUnits().Any(x => x.IsSafetyHost && !x.IsSystemLibraryBlocksHost) &&
                   (fBlockIdentity.BlockName == FBlockExtensions.BlockName.WriteData || fBlockIdentity.BlockName == FBlockExtensions.BlockName.ReadData);
        }

        private bool NeedsToBePlacedInSafetyIODataBlocksFolderFor(Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.FBlockIdentity fBlockIdentity)
        {
            return fBlockIdentity.BlockName == FBlockExtensions.BlockName.IOData;
        }

        private bool NeedsToBePlacedInSafetyCommunicationDataBlocksFolderFor(Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.FBlockIdentity fBlockIdentity)
        {
            return fBlockIdentity.BlockName == FBlockExtensions.BlockName.ScalComm;
        }

        private bool NeedsToBePlacedInSafetyCompilerBlocksFolderFor(Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.FBlockIdentity fBlockIdentity)
        {
            // Three routes lead here: a SafetySystem database other than WriteData or ReadData,
            // any MultiTemplate block, or a block in the SysBlockTemplateMap group.
            return IsIdbOfSysteblockToMove(fBlockIdentity) || 
                   fBlockIdentity.Role == FBlockExtensions.BlockMainRole.MultiTemplate ||
                   fBlockIdentity.Group == FBlockExtensions.BlockGroup.SysBlockTemplateMap;
        }

        private bool IsIdbOfSysteblockToMove(Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.FBlockIdentity fBlockIdentity)
        {
            // WriteData and ReadData are excluded here, which leaves them to the resource-folder
            // rule unless another compiler-folder condition matches.
            return fBlockIdentity.Role == FBlockExtensions.BlockMainRole.Database &&
                   fBlockIdentity.Origin == FBlockExtensions.BlockOrigin.SafetySystem &&
                   fBlockIdentity.BlockName != FBlockExtensions.BlockName.WriteData &&
                   fBlockIdentity.BlockName != FBlockExtensions.BlockName.ReadData;
        }
    }
}
