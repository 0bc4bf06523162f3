/*
 * Recreates a recorded group structure in the offline software target during an upload and
 * remembers which offline group each uploaded block belongs to. CreateGroupStructure fetches the
 * UnitDTO trees from the entity's PlcEntityGroupStructureProvider, walks the target's units and
 * creates matching groups, filling a map from block online id to group entity id; GetGroup answers
 * lookups from that map and throws if called first. Delta-like actions create only the groups that
 * hold online-only blocks, other actions recreate every recorded group, and a unit upload
 * additionally skips units it does not name.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.Load.DOL.GroupStructure;
using Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.Online;
using System.Linq;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure.UploadRunIntegration
{
    /// <summary>
    ///     Implementation of the <see cref="IGroupProvider"/>.
    /// </summary>
    internal class GroupProvider : IGroupProvider
    {

        #region Constructors

        public GroupProvider(IGroupStructureFactory groupStructureFactory, IList<string> unitsToUpload, IEnumerable<OnlineID> onlineOnlyOnlineIds, PlusBlockConsistencyService.UploadActionEnum uploadAction)
        {
            m_GroupStructureFactory = groupStructureFactory ?? throw new ArgumentNullException(nameof(groupStructureFactory));
            m_UnitsToUpload = unitsToUpload ?? throw new ArgumentNullException(nameof(unitsToUpload));
            m_OnlineOnlyOnlineIds = onlineOnlyOnlineIds ?? throw new ArgumentNullException(nameof(onlineOnlyOnlineIds));
            m_UploadAction = uploadAction;
        }

        #endregion

        #region Public Methods

        public void CreateGroupStructure(VelvoTroEntityInfo plcEntityInfo, ISplSwTarget swTarget)
        {
            if (swTarget == null){ throw new ArgumentNullException(nameof(swTarget)); }

            // A fresh map on each call discards results of a previous run; its existence is also
            // what GetGroup checks.
            m_GroupStructureData = new Dictionary<OnlineID, DomainEntityId>();

            IReadOnlyList<UnitDTO> unitDtoList = GetUnitDtoList(plcEntityInfo);

            CreateGroupsInOfflineTarget(unitDtoList, swTarget.EntityId);
        }

        public DomainEntityId GetGroup(OnlineID blockOnlineId)
        {
            if (blockOnlineId == null){throw new ArgumentNullException(nameof(blockOnlineId));}

            if (!WasGroupStructureCreationExecuted){throw new InvalidOperationException("Call method 'CreateGroupStructure(...)' before calling method 'GetGroup(...)'!");}

            // Blocks never recorded, or skipped by the upload mode, leave groupEntityId at its
            // default value, which is returned as is.
            m_GroupStructureData.TryGetValue(blockOnlineId, out DomainEntityId groupEntityId);
            return groupEntityId;
        }

        #endregion

        #region Private Methods

        private bool WasGroupStructureCreationExecuted => m_GroupStructureData != null;

        /// <summary>
        ///     Returns the <see cref="UnitDTO"/>-List from the entity.
        /// </summary>
        /// <param name="plcEntity">
        ///     <see cref="VelvoTroEntityInfo"/> providing the needed PlcEntity.
        /// </param>
        /// <returns>
        ///     <see cref="IReadOnlyList{T}"/> with <see cref="UnitDTO"/>.
        /// </returns>
        private static IReadOnlyList<UnitDTO> GetUnitDtoList(VelvoTroEntityInfo plcEntity)
        {
            // A missing entity or provider yields an empty list, so no target unit finds a
            // matching DTO and no groups are created.
            if (plcEntity == null) { return Array.Empty<UnitDTO>(); }

            var entityProvider = PlcContentFactory.GetEntityProvider<PlcEntityGroupStructureProvider>(plcEntity);

            if (entityProvider == null) { return Array.Empty<UnitDTO>(); }

            return entityProvider.Units;
        }

        /// <summary>
        ///     Creates the groups in the given offline target.
        /// </summary>
        /// <param name="unitDtoList">
        ///     <see cref="IReadOnlyList{T}"/> with <see cref="UnitDTO"/> <see cref="IReadOnlyList{T}"/> to create
        /// </param>
        /// <param name="targetId">
        ///     <see cref="DomainEntityId"/> to the offline target
        /// </param>
        private void CreateGroupsInOfflineTarget(IReadOnlyList<UnitDTO> unitDtoList, DomainEntityId targetId)
        {
            // Walks the target's units rather than the DTOs: a recorded unit absent from the
            // target is ignored, and a target unit without a recorded DTO is skipped.
            foreach (var unit in m_GroupStructureFactory.GetUnits(targetId))
            {
                // Example: for a unit upload naming only U1, units U2 and U3 are skipped even if
                // recorded; every other action processes all units.
                if (IsUnitUpload && !m_UnitsToUpload.Contains(unit.Name)) { continue; }

                var unitToCreateGroupStructure = unitDtoList.FirstOrDefault(u => u.UnitName.Equals(unit.Name));

                if (unitToCreateGroupStructure == null) { continue; }

                if (IsDeltaUpload)
                {
                    CreateGroupsForOnlineOnlyBlocksInGroupDto(unit.ProgramBlocks, unitToCreateGroupStructure.ProgramBlocksGroups);
                    CreateGroupsForOnlineOnlyBlocksInGroupDto(unit.PLCDatatypes, unitToCreateGroupStructure.PlcDataTypesGroups);
                    CreateGroupsForOnlineOnlyBlocksInGroupDto(unit.PLCTagTables, unitToCreateGroupStructure.PlcTagTablesGroups);

                    if (unit.TechnologicalObjects != null)
                    {
                        CreateGroupsForOnlineOnlyBlocksInGroupDto(unit.TechnologicalObjects, unitToCreateGroupStructure.TechnologicalObjectsGroups);
                    }
                }
                else
                {
                    CreateGroupsInGivenParentGroup(unit.ProgramBlocks, unitToCreateGroupStructure.ProgramBlocksGroups);
                    CreateGroupsInGivenParentGroup(unit.PLCDatatypes, unitToCreateGroupStructure.PlcDataTypesGroups);
                    CreateGroupsInGivenParentGroup(unit.PLCTagTables, unitToCreateGroupStructure.PlcTagTablesGroups);

                    if (unit.TechnologicalObjects != null)
                    {
                        CreateGroupsInGivenParentGroup(unit.TechnologicalObjects, unitToCreateGroupStructure.TechnologicalObjectsGroups);
                    }
                }
            }
        }

        /// <summary>
        ///     Creates the groups in the given groups.
        /// </summary>
        /// <param name="parentGroup">
        ///     <see cref="IGroup"/> where groups schuld be difined
        /// </param>
        /// <param name="groupDtoList">
        ///     List of <see cref="GroupDTO"/>s to create
        /// </param>
        private void CreateGroupsInGivenParentGroup(IGroup parentGroup, IList<GroupDTO> groupDtoList)
        {
            foreach (GroupDTO groupDto in groupDtoList)
            {
                // The group for this DTO is obtained by name under parentGroup, and its child DTOs
                // are then placed beneath it, mirroring the recorded tree.
                var group = parentGroup.GetOrCreateChildGroup(groupDto.GroupName);

                foreach (var blockId in groupDto.GetElementOnlineIds())
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, so each online
                    // id must appear in only one recorded group across all units and categories.
                    m_GroupStructureData.Add(blockId, group.EntityId);
                }

                CreateGroupsInGivenParentGroup(group, groupDto.GetChildGroups());
            }
        }

        /// <summary>
        ///     Creates the group for blocks in <see cref="m_OnlineOnlyOnlineIds"/> in the given groups.
        /// </summary>
        /// <param name="parentSystemGroup">
        ///     <see cref="IGroup"/> where groups schould be created
        /// </param>
        /// <param name="groupDtoList">
        ///     List of <see cref="GroupDTO"/>s to create
        /// </param>
        private void CreateGroupsForOnlineOnlyBlocksInGroupDto(IGroup parentSystemGroup, IList<GroupDTO> groupDtoList)
        {
            foreach (GroupDTO groupDto in groupDtoList)
            {
                foreach (var blockId in groupDto.GetElementOnlineIds())
                {
                    // Only blocks that exist online but not offline get a group; a DTO with no
                    // such block is created only as an ancestor of one that has.
                    if (!m_OnlineOnlyOnlineIds.Contains(blockId)) { continue; }

                    // The whole path from the system group down to groupDto is resolved again for
                    // each matching block.
                    IGroup groupToCreateBlockIn = CreateParentGroupIfNecessary(parentSystemGroup, groupDto);

                    m_GroupStructureData.Add(blockId, groupToCreateBlockIn.EntityId);
                }

                // Children are passed the system group, not a created group, because
                // CreateParentGroupIfNecessary rebuilds each child's full path from its Parent
                // chain.
                CreateGroupsForOnlineOnlyBlocksInGroupDto(parentSystemGroup, groupDto.GetChildGroups());
            }
        }

        /// <summary>
        ///     Creates the parent group of the given <see cref="GroupDTO"/> recursively if it is necessary and returns it.
        /// </summary>
        /// <param name="parentSystemGroup">
        ///     <see cref="IGroup"/> where groups schould be created
        /// </param>
        /// <param name="groupDto">
        ///     <see cref="GroupDTO"/> from the parent to create
        /// </param>
        private static IGroup CreateParentGroupIfNecessary(IGroup parentSystemGroup, GroupDTO groupDto)
        {
            // Recursion ends at a top-level DTO. Example: block 7 is online-only in DTO B whose
            // parent is A; the call for B recurses to A, A is got or created under the system
            // group, then B under A, and block 7 maps to B's entity id.
            if (!groupDto.HasParent) { return parentSystemGroup.GetOrCreateChildGroup(groupDto.GroupName); }

            var parentGroup = CreateParentGroupIfNecessary(parentSystemGroup, groupDto.Parent);

            return parentGroup.GetOrCreateChildGroup(groupDto.GroupName);
        }

        /// <summary>
        /// OverwriteBlocks and RenameBlocks are treated like Delta, so they also take the
        /// online-only path.
        /// </summary>
        private bool IsDeltaUpload => m_UploadAction == PlusBlockConsistencyService.UploadActionEnum.Delta ||
                                     m_UploadAction == PlusBlockConsistencyService.UploadActionEnum.OverwriteBlocks ||
                                     m_UploadAction == PlusBlockConsistencyService.UploadActionEnum.RenameBlocks;

        private bool IsSwCompleteUpload => m_UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete;

        private bool IsUnitUpload => m_UploadAction == PlusBlockConsistencyService.UploadActionEnum.Unit;

        #endregion

        #region Members

        private readonly IGroupStructureFactory m_GroupStructureFactory;
        private readonly PlusBlockConsistencyService.UploadActionEnum m_UploadAction;
        private readonly IList<string> m_UnitsToUpload;
        private readonly IEnumerable<OnlineID> m_OnlineOnlyOnlineIds;
        /// <summary>
        /// Null until CreateGroupStructure runs; maps each block online id to the entity id of the
        /// offline group it was placed in.
        /// </summary>
        private IDictionary<OnlineID, DomainEntityId> m_GroupStructureData;

        #endregion
    }
}
