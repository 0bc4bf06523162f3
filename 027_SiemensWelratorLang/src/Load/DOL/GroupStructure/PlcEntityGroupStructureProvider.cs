/*
 * Keeps an in-memory list of per-unit group trees (UnitDTO with nested GroupDTO) and moves it
 * between three places: the offline software target, read through IGroupStructureFactory; an XML
 * element named GroupStructureV2, handled by Reader and Writer; and another provider of the same
 * type, through MergeWith. WriteDestinationData rebuilds the list from the offline target before
 * serialising it, while ReadDestinationData appends whatever units the XML holds. The list is
 * shared mutable state, and Units exposes a read-only view of it. Only the two-argument
 * constructor can reach the offline target; with the parameterless one the rebuild is skipped.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Load.DOL.GroupStructure.Xml;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure
{
    internal class PlcEntityGroupStructureProvider : VelvoTroEntityProvider<XElement>
    {
        #region member
        private List<UnitDTO> m_Units;

        private readonly IGroupStructureFactory m_GroupStructureFactory;
        private readonly ISplSwTargetFeatures m_SwTargetFeatures;

        private readonly Reader m_Reader;
        private readonly Writer m_Writer;
        #endregion

        #region Properties
        private List<UnitDTO> UnitDTOList => m_Units ?? (m_Units = new List<UnitDTO>());

        /// <summary>
        /// List.AsReadOnly wraps the live list rather than copying it, so later reads, merges or
        /// clears show through to anyone holding this view.
        /// </summary>
        public IReadOnlyList<UnitDTO> Units => UnitDTOList.AsReadOnly();

        #endregion

        #region Constructor
        public PlcEntityGroupStructureProvider()
        {
            m_Reader = new Reader();
            m_Writer = new Writer();
        }

        public PlcEntityGroupStructureProvider(IGroupStructureFactory groupStructureFactory, ISplSwTargetFeatures swTargetFeatures): this()
        {
            m_GroupStructureFactory = groupStructureFactory ?? throw new ArgumentNullException(nameof(groupStructureFactory));
            m_SwTargetFeatures = swTargetFeatures ?? throw new ArgumentNullException(nameof(swTargetFeatures));
        }
        #endregion

        /// <summary>
        /// Replaces, by unit name, each unit to download with the version freshly built from the
        /// offline provider's target, and keeps every other unit already held. Example: holding A
        /// and B and downloading B and C gives A, the offline B and the offline C. First throws
        /// InvalidOperationException if the offline provider has no unit with that name.
        /// </summary>
        public void MergeWith(PlcEntityGroupStructureProvider offlineGroupStructureProvider, IEnumerable<ISplSwUnit> unitsToDownload)
        {
            if (offlineGroupStructureProvider == null) { throw new ArgumentNullException(nameof(offlineGroupStructureProvider)); }
            if (unitsToDownload == null) { throw new ArgumentNullException(nameof(unitsToDownload)); }

            // Refreshes the offline provider's list so the copied DTOs reflect its current target;
            // a provider without target features keeps its existing list.
            offlineGroupStructureProvider.CreateUnitDtoListFromOfflineTarget();

            foreach (var unitToDownload in unitsToDownload)
            {
                var existingDtoDuplicate =
                    UnitDTOList.FirstOrDefault(u => u.UnitName.Equals(unitToDownload.Name));

                if (existingDtoDuplicate != null)
                {
                    UnitDTOList.Remove(existingDtoDuplicate);
                }

                UnitDTOList.Add(
                    offlineGroupStructureProvider.UnitDTOList.First(u => u.UnitName.Equals(unitToDownload.Name)));
            }
        }

        #region VelvoTroEntityProvider Implementation
        public string ProviderId => "GroupStructureV2";
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)

        {
            if (plcEntity == null){throw new ArgumentNullException(nameof(plcEntity));}
            if (destinationData == null){throw new ArgumentNullException(nameof(destinationData));}
            // Elements with any other name are declined without touching the list; a matching
            // element is appended, not merged, so reading it twice adds its units twice.
            if (destinationData.Name.ToString() != ProviderId) {return false;}

            UnitDTOList.AddRange(m_Reader.CreateUnitDtoListFromXElement(destinationData));
            return true;
        }

        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null) { throw new ArgumentNullException(nameof(destinationData)); }

            // The list is rebuilt from the offline target first, so units added by earlier reads
            // or merges are discarded whenever target features are set.
            CreateUnitDtoListFromOfflineTarget();

            m_Writer.WriteUnitDtoListToDestinationData(Units, destinationData);
            return true;
        }
        #endregion

        internal void ClearUnitDTOList()
        {
            UnitDTOList.Clear();
        }

        private void CreateUnitDtoListFromOfflineTarget()
        {
            // Without target features there is no target to read, and the list is left as it is
            // rather than cleared.
            if (m_SwTargetFeatures == null) {return;}

            UnitDTOList.Clear();

            var units = m_GroupStructureFactory.GetUnits(m_SwTargetFeatures.EntityId);
            UnitDTOList.AddRange(CreateUnitDtoListFromIUnitList(units));
        }
             

        #region create UnitDTO structure
        /// <summary>
        /// Lazy iterator that AddRange enumerates at once. Tag table groups are copied only when
        /// the target supports online tag tables, and technological objects only when the unit has
        /// them.
        /// </summary>
        private IEnumerable<UnitDTO> CreateUnitDtoListFromIUnitList(IEnumerable<IUnit> units)
        {
            foreach (var unit in units)
            {
                var unitToAdd = new UnitDTO(unit.Name);

                unitToAdd.ProgramBlocksGroups.AddRange(CreateSubGroupDtosFromIGroup(unit.ProgramBlocks, null));
                unitToAdd.PlcDataTypesGroups.AddRange(CreateSubGroupDtosFromIGroup(unit.PLCDatatypes, null));

                if (unit.TechnologicalObjects != null)
                {
                    unitToAdd.TechnologicalObjectsGroups.AddRange(CreateSubGroupDtosFromIGroup(unit.TechnologicalObjects, null));
                }

                if (m_SwTargetFeatures.IsOnlineTagTableSupported)
                {
                    unitToAdd.PlcTagTablesGroups.AddRange(CreateSubGroupDtosFromIGroup(unit.PLCTagTables, null));
                }

                yield return unitToAdd;
            }
        }

        /// <summary>
        /// Builds DTOs for the child groups of group, depth first; the group passed in gets no DTO
        /// itself. A null group yields nothing.
        /// </summary>
        private IEnumerable<GroupDTO> CreateSubGroupDtosFromIGroup(IGroup group, GroupDTO parent)
        {
            if (group == null){yield break;}

            foreach (var groupDefault in group.Groups)
            {
                var groupDtoToAdd = CreateGroupDto(groupDefault, parent);
                // Child groups receive groupDtoToAdd as their parent, so each DTO keeps its
                // containing group.
                groupDtoToAdd.GetChildGroups().AddRange(CreateSubGroupDtosFromIGroup(groupDefault, groupDtoToAdd));

                yield return groupDtoToAdd;
            }
        }
        
        /// <summary>
        /// Records the online id of every element directly in the group, in enumeration order;
        /// elements of child groups go into their own DTOs.
        /// </summary>
        private static GroupDTO CreateGroupDto(IGroup group, GroupDTO parent)
        {
            var blockIds = new List<OnlineID>();

            group.Elements.ForEach(e => blockIds.Add(e.OnlineId));
           
            return new GroupDTO(group.Name, blockIds, parent);
        }
        #endregion
    }
}
