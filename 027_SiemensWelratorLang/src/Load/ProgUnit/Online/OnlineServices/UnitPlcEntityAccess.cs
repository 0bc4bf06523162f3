namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.OnlineServices
{
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
    using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity;
    using Siemens.Welrator.Lang.Load.ProgUnit.Online.Core;
    using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
    using Siemens.Welrator.Lang.ProgUnit.DLCs_Services.Fingerprint.PublishedInterfaceFingerprint;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.FingerprintService;
    using Siemens.Welrator.PlcLanguages.CommunicationCoordinator.ProgUnitForSpl;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
    using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
    using PlcBlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass; // the loader keeps its block classes in this enum (VelvoTroBlockEntity)
    using SwUnitReferenceTargetType = Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType;
    using PlcUnitReferenceTargetType = Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.SwUnitReferenceTargetType;

    internal class UnitPlcEntityAccess : ISplSwUnitPlcEntityAccess, VelvoTroEntityUnitContainerAccess
    {
        /// <summary>
        /// The Online Plc Entity
        /// </summary>
        private VelvoTroEntityInfo m_OnlinePlcEntityInfo;

        /// <summary>
        /// The Offline Plc Entity
        /// </summary>
        private VelvoTroEntityInfo m_OfflinePlcEntityInfo;

        /// <summary>
        /// The online partner target entity
        /// </summary>
        private VelvoTroUnitManager m_OnlineEntityUnitTarget;

        /// <summary>
        /// The offline partner target entity
        /// </summary>
        private VelvoTroUnitManager m_OfflineEntityUnitTarget;
        private readonly ICoreExtensionFacade m_CoreExtension;

        internal UnitPlcEntityAccess(ICoreObject target, ICoreExtensionFacade coreExtension)
        {
            CoreObject = target;
            m_CoreExtension = coreExtension;
        }

        /// <summary>
        /// The online partner target entity
        /// </summary>
        public VelvoTroUnitContainer OnlineUnitContainerEntity => m_OnlineEntityUnitTarget?.UnitContainer;

        /// <summary>
        /// The offline partner target entity
        /// </summary>
        public VelvoTroUnitContainer OfflineUnitContainerEntity => m_OfflineEntityUnitTarget?.UnitContainer;

        public ICoreObject CoreObject
        {
            get;
            set;
        }

        public object GetService(Type serviceType)
        {

            if (serviceType == null)
            {
                return null;
            }

            if (serviceType == typeof(VelvoTroEntityUnitContainerAccess))
            {
                return this;
            }

            if (serviceType == typeof(ISplSwUnitPlcEntityAccess))
            {
                return this;
            }

            return null;
        }

        public VelvoTroEntityInfo OfflinePlcEntityInfo
        {
            get { return m_OfflinePlcEntityInfo; }
            set
            {
                // Entities without a unit container are ignored silently, and the previous value
                // is kept.
                VelvoTroUnitManager tmpEntity = this.GetPlcEntityUnitTarget(value);
                if (tmpEntity!= null)
                {
                    m_OfflinePlcEntityInfo = value;
                    SetOfflineUnitsEntity(tmpEntity);
                }
            }
        }

        public VelvoTroEntityInfo OnlinePlcEntityInfo
        {
            get { return m_OnlinePlcEntityInfo; }
            set
            {
                VelvoTroUnitManager tmpEntity = this.GetPlcEntityUnitTarget(value);
                if (tmpEntity!= null)
                {
                    m_OnlinePlcEntityInfo = value;
                    SetOnlineUnitsEntity(tmpEntity);
                }
            }
        }

        public bool AnalyseOnlineOfflineUnitEntity(VelvoTroEntityInfo offlinePlcEntity, VelvoTroEntityInfo onlinePlcEntity, out HashSet<string> sameUnits, out HashSet<string> changedUnits, out HashSet<string> conflictsUnits, out HashSet<string> offlineOnlyUnits, out HashSet<string> onlineOnlyUnits)
        {
            HashSet<string> _sameUnits = new HashSet<string>();
            HashSet<string> _changedUnits = new HashSet<string>();
            HashSet<string> _offlineOnlyUnits = new HashSet<string>();
            HashSet<string> _onlineOnlyUnits = new HashSet<string>();
            HashSet<string> _conflictsUnits = new HashSet<string>();
            sameUnits = _sameUnits;
            changedUnits = _changedUnits;
            offlineOnlyUnits = _offlineOnlyUnits;
            onlineOnlyUnits = _onlineOnlyUnits;
            conflictsUnits = _conflictsUnits;

            // All out sets are assigned before any early return, so callers always receive
            // non-null, possibly empty, sets even when false is returned.
            if (offlinePlcEntity == null)
            {
                return false;
            }

            PlcEntityUnitTargetProvider tmpOfflineInfo = offlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            // Check if this is a Default Unit
            if (tmpOfflineInfo?.Data?.UnitContainer == null)
            {
                return false;
            }

            // Unlike offlinePlcEntity, onlinePlcEntity is not null-checked before this call and is
            // dereferenced directly.
            PlcEntityUnitTargetProvider tmpOnlineInfo = onlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            // Compare the Unit Entities
            if (tmpOnlineInfo?.Data?.UnitContainer == null)
            {
                // With no online unit container, every offline unit, including the empty-named
                // default unit, is reported as offline-only.
                foreach (VelvoTroUnit tmpUnit in tmpOfflineInfo.Data.UnitContainer.Units)
                {
                    _offlineOnlyUnits.Add(tmpUnit.Name);
                }
                return true;
            }

            Dictionary<string, VelvoTroUnit> tmpOfflineUnits = new Dictionary<string, VelvoTroUnit>();
            Dictionary<string, VelvoTroUnit> tmpOnlineUnits = new Dictionary<string, VelvoTroUnit>();

            // Prepare Collections for easier compare
            foreach (VelvoTroUnit tmpUnit in tmpOfflineInfo.Data.UnitContainer.Units)
            {
                // Dictionary.Add throws ArgumentException if two units on the same side share a
                // name, so unit names must be unique within each container.
                tmpOfflineUnits.Add(tmpUnit.Name, tmpUnit);
            }
            foreach (VelvoTroUnit tmpUnit in tmpOnlineInfo.Data.UnitContainer.Units)
            {
                tmpOnlineUnits.Add(tmpUnit.Name, tmpUnit);
            }

            // Ok, now compare if units are changed or removed
            foreach (string tmpUnitName in tmpOfflineUnits.Keys)
            {
                VelvoTroUnit tmpOfflineUnit = tmpOfflineUnits[tmpUnitName];
                VelvoTroUnit tmpOnlineUnit;
                if (tmpOnlineUnits.TryGetValue(tmpUnitName, out tmpOnlineUnit))
                {
                    // default unit is never changed because it will always be reloaded
                    if (tmpUnitName.Length > 0)
                    {
                        if (IsInterfaceFingerprintOfflineOnlineEqual(tmpOfflineUnit, tmpOnlineUnit) == UnitInterfaceCompareResult.Equal)
                        {
                            _sameUnits.Add(tmpUnitName);
                        }
                        else
                        {
                            _changedUnits.Add(tmpUnitName);
                        }
                    }
                }
                else
                {
                    _offlineOnlyUnits.Add(tmpUnitName);
                }
            }
            // Compare if are units added.
            foreach (string tmpUnitName in tmpOnlineUnits.Keys)
            {
                if (!tmpOfflineUnits.ContainsKey(tmpUnitName))
                {
                    _onlineOnlyUnits.Add(tmpUnitName);
                }
            }

            return true;
        }

        public bool IsEqualForDownload(string unitName, VelvoTroEntityInfo offlinePlcEntity, VelvoTroEntityInfo onlinePlcEntity, IList<System.Globalization.CultureInfo> commentCulturesToCompare)
        {
            if (offlinePlcEntity == null || onlinePlcEntity == null)
            {
                return false;
            }

            VelvoTroUnit offlineUnit = GetUnit(unitName, offlinePlcEntity);
            VelvoTroUnit onlineUnit = GetUnit(unitName, onlinePlcEntity);

            if (offlineUnit == null || onlineUnit == null)
            {
                return false;
            }

            // Author and subtype are compared case-sensitively, while the default namespace below
            // ignores case and treats null as an empty string.
            if (string.Compare(offlineUnit.Author, onlineUnit.Author, StringComparison.InvariantCulture) != 0)
            {
                return false;
            }

            if (string.Compare(offlineUnit.Subtype, onlineUnit.Subtype, StringComparison.InvariantCulture) != 0)
            {
                return false;
            }

            if (!DefaultNamespacesAreEqual(offlineUnit, onlineUnit))
            {
                return false;
            }

            // Counting first means that together with the per-reference Any check below, both
            // sides have the same number of references and each offline reference has a match
            // online. Duplicate references on one side can still make unequal lists pass.
            if (offlineUnit.UnitReferences.References.Count() != onlineUnit.UnitReferences.References.Count())
            {
                return false;
            }

            foreach (VelvoTroUnitReference offlineReference in offlineUnit.UnitReferences.References)
            {
                var reference = offlineReference;
                bool equalsOnline = onlineUnit.UnitReferences.References.Any(
                        onlineReference => onlineReference.Type == reference.Type
                                           && onlineReference.Name.Equals(reference.Name, StringComparison.InvariantCultureIgnoreCase));

                if (!equalsOnline)
                {
                    return false;
                }
            }

            return IsEqualForDownload(offlineUnit, onlineUnit, commentCulturesToCompare);
        }

        private static bool IsEqualForDownload(VelvoTroUnit offlineUnit, VelvoTroUnit onlineUnit, IList<System.Globalization.CultureInfo> commentCulturesToCompare)
        {
            // Compare
            if (offlineUnit.CommentData == null || !offlineUnit.CommentData.Any())
            {
                if (onlineUnit.CommentData == null || !onlineUnit.CommentData.Any())
                {
                    return true;
                }
            }

            // When exactly one side has null comments the units differ, even if the cultures being
            // compared would have found no text on the other side.
            if (offlineUnit.CommentData == null || onlineUnit.CommentData == null)
            {
                return false;
            }

            foreach (var culture in commentCulturesToCompare)
            {
                string offlineComment;
                offlineUnit.CommentData.TryGetValue(culture.Name, out offlineComment);

                string onlineComment;
                onlineUnit.CommentData.TryGetValue(culture.Name, out onlineComment);

                // A culture missing on one side and empty on the other counts as equal; only a
                // non-empty text on either side triggers the ordinal comparison.
                if (!string.IsNullOrEmpty(offlineComment) || !string.IsNullOrEmpty(onlineComment))
                {
                    if (offlineComment != onlineComment)
                    {
                        return false;
                    }
                }
            }

            return true; // default result
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <param name="unitName">Name of the unit.</param>
        /// <param name="plcEntity">The PLC entity.</param>
        /// <returns>The PLC unit</returns>
        private static VelvoTroUnit GetUnit(string unitName, VelvoTroEntityInfo plcEntity)
        {
            if (!(plcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>() is PlcEntityUnitTargetProvider tmpOfflineInfo))
            {
                return null;
            }

            if (tmpOfflineInfo.Data?.UnitContainer == null)
            {
                return null;
            }
            // Names are matched with ordinal, case-sensitive equality, and the first match wins.
            return tmpOfflineInfo.Data.UnitContainer.Units?.FirstOrDefault(x => x.Name == unitName);
        }

        private static bool DefaultNamespacesAreEqual(VelvoTroUnit offlineUnit, VelvoTroUnit onlineUnit)
        {
            int compareResult = string.Compare(offlineUnit.DefaultNamespace ?? string.Empty, onlineUnit.DefaultNamespace ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);
            return compareResult == 0;
        }

        /// <summary>
        /// Analyzes status of system blocks between online and offline entity: find->added, changed or removed system blocks in units what are to be downloaded
        /// </summary>
        /// <param name="offlinePlcEntity">The offline PLC entity.</param>
        /// <param name="onlinePlcEntity">The online PLC entity.</param>
        /// <param name="unitsToBeDownloaded">The units to be downloaded.</param>
        /// <param name="usedSystemBlocks">Types of used system blocks in units what will be downloaded</param>
        /// <param name="conflictsSystemBlocks">Conflicts in relation between offline and online systemblock entity</param>
        /// <param name="deleteSystemBlocks">Types of system block from online that are not used by units downloaded and not used by rest of online units</param>
        /// <param name="unitsToBeDownloadedToResolveSystemBlockConflicts">Other units besides the units in "unitsToBeDownloaded" which need to be downloaded to resolve conflicts on a system block</param>
        /// <returns>Was analysis successful</returns>
        public bool AnalyseOnlineOfflineSystemBlockEntity(VelvoTroEntityInfo offlinePlcEntity, VelvoTroEntityInfo onlinePlcEntity, HashSet<string> unitsToBeDownloaded, out HashSet<string> usedSystemBlocks, out HashSet<string> conflictsSystemBlocks, out HashSet<string> deleteSystemBlocks, out HashSet<string> unitsToBeDownloadedToResolveSystemBlockConflicts)
        {
            if (unitsToBeDownloaded == null)
            {
                throw new ArgumentNullException(nameof(unitsToBeDownloaded));
            }

            HashSet<string> _usedSystemBlocks = new HashSet<string>();
            HashSet<string> _conflictsSystemBlocks = new HashSet<string>();
            HashSet<string> _deleteSystemBlocks = new HashSet<string>();
            HashSet<string> _unitsToBeDownloadedToResolveSystemBlockConflicts = new HashSet<string>();
            usedSystemBlocks = _usedSystemBlocks;
            conflictsSystemBlocks = _conflictsSystemBlocks;
            deleteSystemBlocks = _deleteSystemBlocks;
            unitsToBeDownloadedToResolveSystemBlockConflicts = _unitsToBeDownloadedToResolveSystemBlockConflicts;

            if (offlinePlcEntity == null)
 {
                return false;
            }

            PlcEntityUnitTargetProvider tmpOfflineInfo = offlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();
            if (tmpOfflineInfo?.Data?.SystemObjectContainer == null)
 {
                return false;
            }

            PlcEntityUnitTargetProvider tmpOnlineInfo = onlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            // Compare the Block Entities
            if (tmpOnlineInfo?.Data?.SystemObjectContainer == null)
 {
                // Without online system block data, nothing can conflict or be deleted, so only
                // the used set is filled.
                foreach (VelvoTroSystemBlock tmpBlock in tmpOfflineInfo.Data.SystemObjectContainer.SystemBlockList.Values)
                {
                    AddUsedSystemBlock(tmpBlock, unitsToBeDownloaded, _usedSystemBlocks);
                }

                return true;
            }

            IReadOnlyDictionary<string, VelvoTroSystemBlock> offlineSystemBlock = tmpOfflineInfo.Data.SystemObjectContainer.SystemBlockList;
            IReadOnlyDictionary<string, VelvoTroSystemBlock> onlineSystemBlock = tmpOnlineInfo.Data.SystemObjectContainer.SystemBlockList;
            IDictionary<uint, VelvoTroSystemBlock> usedOfflineSystemBlocks = new Dictionary<uint, VelvoTroSystemBlock>();
            Dictionary<uint, VelvoTroSystemBlock> usedOnlineSystemBlocks = new Dictionary<uint, VelvoTroSystemBlock>();

            // Find which offline system blocks are used and are they conflicting with online system blocks
            foreach (string tmpTypeGuid in offlineSystemBlock.Keys)
    {
                VelvoTroSystemBlock tmpOfflineSystemBlock = offlineSystemBlock[tmpTypeGuid];

                // Check if system block are used in Units which are downloaded.
                AddUsedSystemBlock(tmpOfflineSystemBlock, unitsToBeDownloaded, _usedSystemBlocks);

                // Check if we already have entry for this RID
                CheckForDuplicateRid("Offline", usedOfflineSystemBlocks, tmpOfflineSystemBlock, offlineSystemBlock);
                // CheckForDuplicateRid runs first because Dictionary.Add would otherwise throw a
                // bare ArgumentException; the check throws InvalidOperationException with a dump
                // of the whole block list instead.
                usedOfflineSystemBlocks.Add(tmpOfflineSystemBlock.Rid, tmpOfflineSystemBlock);

                // Does it also exist in online block entity
                if (onlineSystemBlock.TryGetValue(tmpTypeGuid, out VelvoTroSystemBlock tmpOnlineSystemBlock))
    {
                    // Compare entries for both
                    if (tmpOfflineSystemBlock.VersionGuid.Equals(tmpOnlineSystemBlock.VersionGuid) == false || tmpOfflineSystemBlock.Rid != tmpOnlineSystemBlock.Rid)
    {
                        // The same typeGuid with different versionGuid or Rid so it is possible conflict.
                        VerifyConflictSystemBlock(tmpOfflineSystemBlock, tmpOnlineSystemBlock, unitsToBeDownloaded, _conflictsSystemBlocks, _unitsToBeDownloadedToResolveSystemBlockConflicts);
                    }
                }
            }

            foreach (string tmpTypeGuid in onlineSystemBlock.Keys)
    {
                VelvoTroSystemBlock tmpOnlineSystemBlock = onlineSystemBlock[tmpTypeGuid];
                // Check if we already have entry for this RID
                CheckForDuplicateRid("Online", usedOnlineSystemBlocks, tmpOnlineSystemBlock, onlineSystemBlock);
                usedOnlineSystemBlocks.Add(tmpOnlineSystemBlock.Rid, tmpOnlineSystemBlock);
            }

            // Is there any block in online PLC which has the same Rid but TypeGuid or VersionGuid is not the same
            foreach (uint tmpOfflineSystemBlockRid in usedOfflineSystemBlocks.Keys)
    {
                VelvoTroSystemBlock tmpOfflineSystemBlock = usedOfflineSystemBlocks[tmpOfflineSystemBlockRid];

                if (usedOnlineSystemBlocks.TryGetValue(tmpOfflineSystemBlockRid, out VelvoTroSystemBlock tmpOnlineSystemBlock))
    {
                    // Compare entries for both
                    if ((tmpOfflineSystemBlock.VersionGuid.Equals(tmpOnlineSystemBlock.VersionGuid) == false) || (tmpOfflineSystemBlock.TypeGuid.Equals(tmpOnlineSystemBlock.TypeGuid) == false))
    {
                        // The same Rid with different typeGuid or versionGuid so it is possible conflict.
                        VerifyConflictSystemBlock(tmpOfflineSystemBlock, tmpOnlineSystemBlock, unitsToBeDownloaded, _conflictsSystemBlocks, _unitsToBeDownloadedToResolveSystemBlockConflicts);
                    }
                }
            }

            // Look for systemblocks in the online unit which must be deleted after the download
            foreach (string tmpTypeGuid in onlineSystemBlock.Keys)
    {
                // A block missing offline is deleted only when every online unit using it is in
                // the download set. A block whose Units list is empty is deleted too, because the
                // loop never clears the flag.
                if (offlineSystemBlock.ContainsKey(tmpTypeGuid) == false)
    {
                    bool noOnlineUnitsUsingSystemBlock = true;
                    VelvoTroSystemBlock tmpOnlineSystemBlock = onlineSystemBlock[tmpTypeGuid];
                    foreach (string tmpUnit in tmpOnlineSystemBlock.Units)
    {
                        if (unitsToBeDownloaded.Contains(tmpUnit) == false)
    {
                            // not all units using this systemblock are downloaded
                            noOnlineUnitsUsingSystemBlock = false;
                            break;
                        }
                    }

                    // We need to delete systemblock only if it is not used by any other online unit and systemblock is also not used in  downloaded units
                    if (noOnlineUnitsUsingSystemBlock)
    {
                        _deleteSystemBlocks.Add(tmpOnlineSystemBlock.TypeGuid);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Analyzes status of system named value types between online and offline entity: find->added, changed
        /// </summary>
        /// <param name="offlinePlcEntity">The offline PLC entity.</param>
        /// <param name="onlinePlcEntity">The online PLC entity.</param>
        /// <param name="unitsToBeDownloaded">The units to be downloaded.</param>
        /// <param name="conflictsSystemNvts">Conflicts in relation between offline and online system named value type entity</param>
        /// <param name="unitsToBeDownloadedToResolveSystemNvtConflicts">Other units besides the units in "unitsToBeDownloaded" which need to be downloaded to resolve conflicts on a system snvt</param>
        /// <param name="plcContentNeedsDownload">whether a download is necessary to align the plc content</param>
        /// <returns>Was analysis successful</returns>
        public bool AnalyseOnlineOfflineSystemNamedValueTypeEntity(VelvoTroEntityInfo offlinePlcEntity, VelvoTroEntityInfo onlinePlcEntity, HashSet<string> unitsToBeDownloaded, out HashSet<string> conflictsSystemNvts, out HashSet<string> unitsToBeDownloadedToResolveSystemNvtConflicts, out bool plcContentNeedsDownload)
        {
            HashSet<string> _conflictsSystemNvts = new HashSet<string>();
            conflictsSystemNvts = _conflictsSystemNvts;

            HashSet<string> _unitsToBeDownloadedToResolveSystemNvtConflicts = new HashSet<string>();
            unitsToBeDownloadedToResolveSystemNvtConflicts = _unitsToBeDownloadedToResolveSystemNvtConflicts;

            plcContentNeedsDownload = false;

            // When the named-value-type feature is off, the method reports success with no
            // conflicts and no download need, before the null argument is validated.
            if (!FeatureToggles.FeatureNamedValueTypesPlcLibraryOnline.IsFeatureEnabled())
            {
                return true;
            }

            if (unitsToBeDownloaded == null)
            {
                throw new ArgumentNullException(nameof(unitsToBeDownloaded));
            }

            if (offlinePlcEntity == null)
            {
                return false;
            }

            PlcEntityUnitTargetProvider tmpOfflineInfo = offlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();
            // Data is checked with a null-conditional here, as in the system block analysis, so a
            // provider with null Data returns false.
            if (tmpOfflineInfo?.Data?.SystemObjectContainer == null)
            {
                return false;
            }

            PlcEntityUnitTargetProvider tmpOnlineInfo = onlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            // Compare the named value type entities
            if (tmpOnlineInfo?.Data?.SystemObjectContainer == null)
            {
                // Without online system objects, all offline named value types count as new, so
                // nothing is reported and no download is flagged.
                return true;
            }

            // Keys are lower-cased so the names match regardless of case. ToDictionary throws if
            // two names differ only by case.
            var tmpOfflineSnvtList = tmpOfflineInfo.Data.SystemObjectContainer.SystemNamedValueTypeList.ToDictionary(kvp => kvp.Key.ToLowerInvariant(), kvp=> kvp.Value);
            var tmpOnlineSnvtList = tmpOnlineInfo.Data.SystemObjectContainer.SystemNamedValueTypeList.ToDictionary(kvp => kvp.Key.ToLowerInvariant(), kvp=> kvp.Value);

            // Do changes
            foreach (var fullyQualifiedName in tmpOfflineSnvtList.Keys)
            {
                var offlineSnvt = tmpOfflineSnvtList[fullyQualifiedName];

                if (tmpOnlineSnvtList.TryGetValue(fullyQualifiedName, out var onlineSnvt))
                {
                    // A null offline version always counts as changed, even when the online
                    // version is null too.
                    if (!(offlineSnvt.Version?.Equals(onlineSnvt.Version, StringComparison.Ordinal) ?? false))
                    {
                        plcContentNeedsDownload = true;
                        VerifyConflictSystemNamedValueType(offlineSnvt, onlineSnvt, unitsToBeDownloaded, _conflictsSystemNvts, _unitsToBeDownloadedToResolveSystemNvtConflicts);
                    }

                }
            }
            return true;
        }

        private void CheckForDuplicateRid(string caller, IDictionary<uint, VelvoTroSystemBlock> ridDictionary, VelvoTroSystemBlock systemBlockToCheck, IReadOnlyDictionary<string, VelvoTroSystemBlock> allSystemBlocks)
        {
            if (ridDictionary.ContainsKey(systemBlockToCheck.Rid))
            {
                var builder = new System.Text.StringBuilder();
                builder.Append(caller);
                builder.Append(": Found duplicate Rid ");
                builder.AppendLine(systemBlockToCheck.Rid.ToString());
                builder.Append("System block to be added: ");
                builder.Append("TypeGuid: ");
                builder.Append(systemBlockToCheck.TypeGuid ?? "null");
                builder.Append(", VersionGuid: ");
                builder.Append(systemBlockToCheck.VersionGuid ?? "null");
                builder.Append(", Rid: ");
                builder.AppendLine(systemBlockToCheck.Rid.ToString());
                builder.AppendLine("System block list:");

                foreach (KeyValuePair<string, VelvoTroSystemBlock> systemBlock in allSystemBlocks)
                {
                    builder.Append("Key: ");
                    builder.Append(systemBlock.Key);
                    builder.Append(" Block: ");
                    if (systemBlock.Value == null)
                    {
                        builder.AppendLine("null");
                    }
                    else
                    {
                        builder.Append("TypeGuid: ");
                        builder.Append(systemBlock.Value.TypeGuid ?? "null");
                        builder.Append(", VersionGuid: ");
                        builder.Append(systemBlock.Value.VersionGuid ?? "null");
                        builder.Append(", Rid: ");
                        builder.AppendLine(systemBlock.Value.Rid.ToString());
                    }
                }

                // InvalidOperationException is thrown with the full list dumped so the duplicate
                // source can be traced.
                throw new InvalidOperationException(builder.ToString());
            }
        }

        public bool FindConflictsInOnlineOfflineSystemConstantEntity(VelvoTroEntityInfo offlinePlcEntity, VelvoTroEntityInfo onlinePlcEntity, HashSet<string> unitsToBeDownloaded)
        {
            if (unitsToBeDownloaded == null)
            {
                throw new ArgumentNullException(nameof(unitsToBeDownloaded));
            }

            // Unlike the other analyses, a missing online entity is treated as failure, and the
            // caller gets false, the same value as "no conflict".
            if (offlinePlcEntity == null || onlinePlcEntity == null)
            {
                return false;
            }

            PlcEntityUnitTargetProvider tmpOfflineInfo = offlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();
            PlcEntityUnitTargetProvider tmpOnlineInfo = onlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            var offlineSystemConstantList = tmpOfflineInfo?.Data?.SystemConstantContainer?.SystemConstantList;
            var onlineSystemConstantList = tmpOnlineInfo?.Data?.SystemConstantContainer?.SystemConstantList;

            if (offlineSystemConstantList == null || onlineSystemConstantList == null)
            {
                return false;
            }

            foreach (var offlineSysConstName in offlineSystemConstantList.Keys)
            {
                VelvoTroSystemConstant currentOfflineSysConst = offlineSystemConstantList[offlineSysConstName];
                if (!onlineSystemConstantList.TryGetValue(offlineSysConstName, out VelvoTroSystemConstant currentOnlineSysConst))
                {
                    // A constant missing online is a conflict only when a downloaded unit uses it
                    // while its hosting unit stays out of the download.
                    if (!unitsToBeDownloaded.Contains(currentOfflineSysConst.HostingUnit) && currentOfflineSysConst.Units.Any(unit => unitsToBeDownloaded.Contains(unit)))
                    {
                            return true;
                    }
                }

                else if (!currentOfflineSysConst.ModifiedTime.Equals(currentOnlineSysConst.ModifiedTime) || currentOfflineSysConst.HostingUnit != currentOnlineSysConst.HostingUnit)
                {
                    if (!currentOfflineSysConst.ModifiedTime.Equals(currentOnlineSysConst.ModifiedTime))
                        {
                        // Modified time differs: if the hosting unit is downloaded, any online
                        // user left out conflicts; otherwise any downloaded user of either side
                        // conflicts.
                        if (unitsToBeDownloaded.Contains(currentOfflineSysConst.HostingUnit))
                            {
                            if (currentOnlineSysConst.Units.Any(unit => !unitsToBeDownloaded.Contains(unit)))
                                {
                                    return true;
                                }
                            }
                        else
                            {
                            var allUnitsUsingSysConst = currentOnlineSysConst.Units.ToHashSet();
                            allUnitsUsingSysConst.UnionWith(currentOfflineSysConst.Units);

                            if (allUnitsUsingSysConst.Any(unit => unitsToBeDownloaded.Contains(unit)))
                                {
                                    return true;
                                }
                            }
                        }

                    // A moved hosting unit conflicts only when exactly one of the old and new
                    // hosts is being downloaded.
                    if (currentOfflineSysConst.HostingUnit != currentOnlineSysConst.HostingUnit && (unitsToBeDownloaded.Contains(currentOfflineSysConst.HostingUnit) != unitsToBeDownloaded.Contains(currentOnlineSysConst.HostingUnit)))
                    {
                        return true;
                    }
                }
            }

            foreach (var onlineSysConstName in onlineSystemConstantList.Keys)
            {
                if (!offlineSystemConstantList.ContainsKey(onlineSysConstName))
                {
                    VelvoTroSystemConstant currentOnlineSysConst = onlineSystemConstantList[onlineSysConstName];
                    // A constant deleted offline conflicts when its online host is downloaded but
                    // some online user is not.
                    if (unitsToBeDownloaded.Contains(currentOnlineSysConst.HostingUnit) && currentOnlineSysConst.Units.Any(unit => !unitsToBeDownloaded.Contains(unit)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool AnalyseOnlineOfflinePLCRelationEntity(VelvoTroEntityInfo offlinePlcEntity, VelvoTroEntityInfo onlinePlcEntity, HashSet<string> unitsToBeDownloaded, out IReadOnlyDictionary<string, IList<string>> plcObjectReferencingUnitsMap)
        {
            if (unitsToBeDownloaded == null)
            {
                throw new ArgumentNullException(nameof(unitsToBeDownloaded));
            }

            var tmpPlcRelationMap = new Dictionary<string, IList<string>>();
            plcObjectReferencingUnitsMap = tmpPlcRelationMap;

            PlcEntityUnitTargetProvider tmpOfflineInfo = offlinePlcEntity?.GetEntityProvider<PlcEntityUnitTargetProvider>();
            if (tmpOfflineInfo?.Data == null)
            {
                return false;
            }

            // Do the default unit entity only
            if (unitsToBeDownloaded.Contains(string.Empty))
            {
                // Collect the info of all units
                var tmpOfflineUnits = tmpOfflineInfo.Data.UnitContainer?.Units ?? Enumerable.Empty<VelvoTroUnit>();
                foreach (VelvoTroUnit tmpOfflineUnit in tmpOfflineUnits)
                {
                    AddPlcRelation(tmpOfflineUnit, ref tmpPlcRelationMap);
                }

                PlcEntityUnitTargetProvider tmpOnlineInfo = onlinePlcEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();
                if (tmpOnlineInfo?.Data?.UnitContainer != null)
                {
                    var tmpOnlineUnits = tmpOnlineInfo.Data.UnitContainer.Units;

                    foreach (VelvoTroUnit tmpUnit in tmpOnlineUnits)
                    {
                        AddPlcRelation(tmpUnit, ref tmpPlcRelationMap);
                    }
                }
            }
            else
            {    // Do only the units to be downloaded
                // Names missing offline are skipped silently.
                foreach (string unit in unitsToBeDownloaded)
                {
                    VelvoTroUnit tmpUnit = tmpOfflineInfo.Data.UnitContainer?.Units?.FirstOrDefault(x => x.Name == unit);
                    if (tmpUnit != null)
                    {
                        AddPlcRelation(tmpUnit, ref tmpPlcRelationMap);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a plc relation.
        /// </summary>
        /// <param name="unitEntity">The unit entity.</param>
        /// <param name="plcObjectReferencingUnitsMap">The collection plc object referencing units.</param>
        private void AddPlcRelation(VelvoTroUnit unitEntity, ref Dictionary<string, IList<string>> plcObjectReferencingUnitsMap)
        {
            IEnumerable<VelvoTroUnitReference> references = unitEntity.UnitReferences.References;
            foreach (VelvoTroUnitReference swUnitReference in references)
            {
                // Only timer and counter references are mapped; the key is the reference name and
                // each referencing unit appears once in its list.
                if (swUnitReference.Type == PlcUnitReferenceTargetType.Timer || swUnitReference.Type == PlcUnitReferenceTargetType.Counter)
                {
                    if (!plcObjectReferencingUnitsMap.ContainsKey(swUnitReference.Name))
                    {
                        plcObjectReferencingUnitsMap.Add(swUnitReference.Name, new List<string>());
                    }

                    if (!plcObjectReferencingUnitsMap[swUnitReference.Name].Contains(unitEntity.Name))
                    {
                        plcObjectReferencingUnitsMap[swUnitReference.Name].Add(unitEntity.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Read the offline or online plc entity and gives offline or online unit names from that entity.
        /// </summary>
        /// <param name="plcEntity">Offline online plc entity</param>
        /// <param name="unitNames">Returned unit names</param>
        /// <returns>Was operation successful</returns>
        public bool GetUnitNamesFromEntity(VelvoTroEntityInfo plcEntity, out HashSet<string> unitNames)
        {
            HashSet<string> _unitNames = new HashSet<string>();
            unitNames = _unitNames;
            VelvoTroUnitManager tmpPlcEntityUnitTarget = this.GetPlcEntityUnitTarget(plcEntity);
            // UnitContainer is non-null whenever GetPlcEntityUnitTarget returns a value, so only
            // Units needs checking. An empty container returns false with an empty set.
            if (tmpPlcEntityUnitTarget?.UnitContainer.Units == null ||
                !tmpPlcEntityUnitTarget.UnitContainer.Units.Any())
            {
                return false;
            }

            foreach (VelvoTroUnit tmpUnit in tmpPlcEntityUnitTarget.UnitContainer.Units)
            {
                _unitNames.Add(tmpUnit.Name);
            }

            return true;
        }

        /// <summary>
        /// Gets the OnlineIDs of all Units in the passed entity
        /// </summary>
        /// <param name="plcEntity">The entity</param>
        /// <returns>The dictionary</returns>
        public IReadOnlyDictionary<string, int> GetAllUnitOnlineIDs(VelvoTroEntityInfo plcEntity)
        {
            Dictionary<string, int> onlineIDs = new Dictionary<string, int>();
            VelvoTroUnitManager tmpPlcEntityUnitTarget = this.GetPlcEntityUnitTarget(plcEntity);
            if(tmpPlcEntityUnitTarget?.UnitContainer?.Units == null)
            {
                return onlineIDs;
            }

            foreach (var unit in tmpPlcEntityUnitTarget.UnitContainer.Units)
            {
                // Dictionary.Add throws if two units share a name.
                onlineIDs.Add(unit.Name, unit.OnlineId);
            }

            return onlineIDs;
        }

        /// <summary>
        /// Gets the OB cardinality of the passed Unit names
        /// </summary>
        /// <param name="units">The Names of the Units</param>
        /// <param name="plcEntity">The entity</param>
        /// <param name="obCardinality">The summed OB cardinality</param>
        public bool GetUnitOBCardinality(List<string> units, VelvoTroEntityInfo plcEntity, out Dictionary<string, int> obCardinality)
        {
            if (units == null)
            {
                throw new ArgumentNullException(nameof(units));
            }

            Dictionary<string, int> tmpCardinality = new Dictionary<string, int>();
            obCardinality = tmpCardinality;
            VelvoTroUnitManager tmpPlcEntityUnitTarget = this.GetPlcEntityUnitTarget(plcEntity);
            if (tmpPlcEntityUnitTarget?.UnitContainer.Units == null ||
            !tmpPlcEntityUnitTarget.UnitContainer.Units.Any())
            {
                return false;
            }

            foreach (string unitName in units)
            {
                VelvoTroUnit tmpUnit = tmpPlcEntityUnitTarget.UnitContainer.Units.FirstOrDefault(x => x.Name == unitName);

                if (tmpUnit != null)
                {
                    if (tmpUnit.BlockInfo.OBCardinality != null)
                    {
                        foreach (string tmpKey in tmpUnit.BlockInfo.OBCardinality.Keys)
                        {
                            if (tmpCardinality.ContainsKey(tmpKey) == false)
                            {
                                tmpCardinality.Add(tmpKey, tmpUnit.BlockInfo.OBCardinality[tmpKey]);
                            }
                            else
                            {
                                // Counts are summed per key across the named units. For example
                                // unit A with {"X":1} and unit B with {"X":2} give {"X":3};
                                // unknown unit names add nothing.
                                tmpCardinality[tmpKey] = tmpCardinality[tmpKey] + tmpUnit.BlockInfo.OBCardinality[tmpKey];
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the blocks that need renumbering.
        /// </summary>
        /// <param name="unitsToDownload">The units to be downloaded.</param>
        /// <param name="onlinePlcContentInfo">The online PLC content.</param>
        /// <param name="blocksToRenumber">Outputs the blocks for renumbering.</param>
        /// <param name="maxNumbers">Outputs the maximum block number.</param>
        /// <returns>Returns False to inform the getter of an error.</returns>
        public bool GetBlocksForRenumbering(List<ISplSwUnit> unitsToDownload, VelvoTroContentInfo onlinePlcContentInfo, out List<IIECPLObject> blocksToRenumber, out Dictionary<BlockClass, int> maxNumbers)
        {
            if (unitsToDownload == null)
            {
                throw new ArgumentNullException(nameof(unitsToDownload));
            }

            blocksToRenumber = new List<IIECPLObject>();
            maxNumbers = new Dictionary<BlockClass, int>();
            VelvoTroEntityInfo onlinePlcEntity = onlinePlcContentInfo?.GetEntity(EntityInstanceRid.TargetId);
            List<VelvoTroUnit> entityUnits = GetUnitEntitiesOutsideOfDownloadSet(unitsToDownload, onlinePlcEntity);

            // Returns false when every online unit is in the download set or no online data
            // exists, so no block numbers are reserved and nothing is checked.
            if (entityUnits == null || entityUnits.Count == 0)
            {
                return false;
            }

            Dictionary<BlockClass, HashSet<int>> onlineBlockNumberList = new Dictionary<BlockClass, HashSet<int>>();

            // Fill the number list with the blockinfo of the entities that are not in the download set
            foreach (VelvoTroUnit tmpUnit in entityUnits)
            {
                if (tmpUnit.BlockInfo.BlockNumbers != null)
                {
                    // maxNumbers reflects only units outside the download set, so numbers in
                    // downloaded units do not raise the maximum.
                    AddBlockNumber(tmpUnit.BlockInfo.BlockNumbers, onlineBlockNumberList, maxNumbers);
                }
            }

            IIecplFacade utilities = IecplUtilitiesFacade.Instance;
            // Get the existing Online Blocks
            Dictionary<string, int> onlineBlockNamesAndNumbers = GetOnlineBlockNamesAndNumbers(onlinePlcContentInfo);

            foreach (ISplSwUnit unitToDownload in unitsToDownload)
            {
                Dictionary<BlockClass, Dictionary<int, IIECPLObject>> offlineBlocks = BlockInformationProvider.CreateInstance().GetBlockNumberInfo(unitToDownload, utilities);
                CheckConflicts(onlineBlockNamesAndNumbers, onlineBlockNumberList, offlineBlocks, blocksToRenumber);
            }

            return true;
        }

        /// <summary>
        /// Reads the specified Block Entity
        /// </summary>
        /// <param name="blockEntity">The Block Entity</param>
        /// <param name="unitName">The related Unit</param>
        /// <param name="unitAccess">The Access of the Block</param>
        /// <returns></returns>
        public bool ReadBlockEntityProperties(VelvoTroEntityInfo blockEntity, out string unitName, out UnitElementAccess unitAccess, out string typeGuid)
        {
            unitName = null;
            unitAccess = UnitElementAccess.Private;
            typeGuid = string.Empty;

            PlcEntityUnitBlockProvider tmpInfo = blockEntity.GetEntityProvider<PlcEntityUnitBlockProvider>();
            if (tmpInfo == null || tmpInfo.Data?.UnitName == null)
            {
                return false;
            }

            unitName = tmpInfo.Data.UnitName;
            typeGuid = tmpInfo.Data.TypeGuid;

            // Enum.TryParse sets unitAccess to the default value on failure, overriding the
            // Private value assigned above.
            return Enum.TryParse(tmpInfo.Data.UnitAccess, out unitAccess);
        }

        /// <summary>
        /// Reads the specified Event Entity
        /// </summary>
        /// <param name="eventEntity">The Event Entity</param>
        /// <param name="isPlcEvent">Is it an PLCEvent</param>
        /// <param name="unitNames">The related unit</param>
        /// <returns></returns>
        public bool ReadEventEntityProperties(VelvoTroEntityInfo eventEntity, out bool isPlcEvent, out List<string> unitNames)
        {
            unitNames = new List<string>();
            isPlcEvent = false;

            PlcEntityUnitEventProvider tmpInfo = eventEntity.GetEntityProvider<PlcEntityUnitEventProvider>();
            if (tmpInfo?.Data == null)
            {
                return false;
            }

            isPlcEvent = tmpInfo.Data.IsPlcEvent;
            unitNames.AddRange(tmpInfo.Data.Units);

            return true;
        }

        #region #289968 Wizard "New unit."(SiPortal) for SiVM

        /// <summary>
        /// Reads the properties of the specified Unit for new unit wizard.
        /// </summary>
        /// <param name="unitName">The Unit Name.</param>
        /// <param name="unitReferences">The references in the Unit.</param>
        /// <param name="unitsReferencingMe">The symbols in other units referring to Timers and Counters of this Unit.</param>
        /// <returns></returns>
        public bool ReadOnlineUnitEntity(string unitName, out List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> unitReferences, out List<(string, IEnumerable<int>)> unitsReferencingMe)
        {
            return ReadUnitEntity(OnlineUnitContainerEntity, unitName, out unitReferences, out unitsReferencingMe);
        }

        /// <summary>
        /// Reads the properties of the specified Unit for new unit wizard.
        /// </summary>
        /// <param name="unitName">The Unit Name.</param>
        /// <param name="unitReferences">The references in the Unit.</param>
        /// <param name="unitsReferencingMe">The symbols in other units referring to Timers and Counters of this Unit.</param>
        /// <returns></returns>
        public bool ReadOfflineUnitEntity(string unitName, out List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> unitReferences, out List<(string, IEnumerable<int>)> unitsReferencingMe)
        {
            return ReadUnitEntity(OfflineUnitContainerEntity, unitName, out unitReferences, out unitsReferencingMe);
        }

        #endregion

        public VelvoTroEntityInfo MergeOfflineToOnlineTargetEntity(VelvoTroEntityInfo onlineTargetEntity, VelvoTroEntityInfo offlineTargetEntity, List<ISplSwUnit> unitsToDownload)
        {
            if (onlineTargetEntity == null || unitsToDownload == null)
            {
                // Missing online data or download list returns the offline entity unchanged.
                // Missing offline data instead returns the online entity, also unchanged.
                return offlineTargetEntity; // could not merge because of missing parameters, return the unmerged result
            }

            PlcEntityUnitTargetProvider onlineInfo = onlineTargetEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            if (onlineInfo?.Data?.UnitContainer == null)
            {
                return offlineTargetEntity; // could not merge because of missing parameters, return the unmerged result
            }

            PlcEntityUnitTargetProvider offlineInfo = offlineTargetEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            if (offlineInfo?.Data?.UnitContainer == null)
            {
                return onlineTargetEntity; // nothing to merge, return the online entity
            }

            foreach (ISplSwUnit tmpUnit in unitsToDownload)
            {

                // The constant container is created on first use so
                // MergeTargetEntitySystemConstants can copy from it; the system object container
                // gets no such guard.
                if (onlineInfo.Data.SystemConstantContainer == null)
                {
                    // Initialize system constant container if it does not exist
                    onlineInfo.Data.SystemConstantContainer = new PlcSystemConstantContainer();
                }
                // Order per unit: constants, blocks and named value types are merged before the
                // unit record itself is replaced by an offline clone.
                MergeTargetEntitySystemConstants(onlineInfo.Data.SystemConstantContainer, offlineInfo.Data.SystemConstantContainer, tmpUnit);
                MergeTargetEntitySystemBlocks(onlineInfo.Data.SystemObjectContainer, offlineInfo.Data.SystemObjectContainer, tmpUnit);
                MergeTargetEntitySystemNamedValueTypes(onlineInfo.Data.SystemObjectContainer, offlineInfo.Data.SystemObjectContainer, tmpUnit);
                MergeTargetEntityUnit(onlineInfo.Data.UnitContainer, offlineInfo.Data.UnitContainer, tmpUnit);
            }

            // Reassigning through the property refreshes the cached online unit target, so later
            // container lookups see the merged state.
            OnlinePlcEntityInfo = onlineTargetEntity;
            return onlineTargetEntity;
        }

        /// <summary>
        /// Removes the online only unit from target entity.
        /// </summary>
        /// <param name="onlineTargetEntity">The online target entity.</param>
        /// <param name="onlineOnlyUnits">The online only units which should be removed.</param>
        public void RemoveOnlineOnlyUnitFromTargetEntity(VelvoTroEntityInfo onlineTargetEntity, List<string> onlineOnlyUnits)
        {
            if (onlineTargetEntity == null || onlineOnlyUnits == null || onlineOnlyUnits.Count == 0)
            {
                return;
            }

            PlcEntityUnitTargetProvider onlineInfo = onlineTargetEntity.GetEntityProvider<PlcEntityUnitTargetProvider>();

            if (onlineInfo == null)
            {
                return;
            }

            foreach (string tmpUnit in onlineOnlyUnits)
            {
                RemoveOnlineOnlyUnitFromTargetEntitySystemBlocks(onlineInfo.Data.SystemObjectContainer, tmpUnit);
                RemoveOnlineOnlyUnitFromTargetEntityUnit(onlineInfo.Data.UnitContainer, tmpUnit);
            }

            OnlinePlcEntityInfo = onlineTargetEntity;
        }


        /// <summary>
        /// Determines whether offline'online fingerprint of a SW unit are equal.
        /// </summary>
        /// <param name="unitName">Name of the SW unit.</param>
        /// <param name="offlineTargetEntityInfo">The offline target entity info.</param>
        /// <param name="onlineTargetEntityInfo">The online target entity info.</param>
        /// <returns>Returns <c>true</c> if the fingerprints are equal, otherwise <c>false</c>.</returns>
        public UnitInterfaceCompareResult IsInterfaceFingerprintOfflineOnlineEqual(string unitName, VelvoTroEntityInfo offlineTargetEntityInfo, VelvoTroEntityInfo onlineTargetEntityInfo)
        {
            if (offlineTargetEntityInfo == null || onlineTargetEntityInfo == null)
            {
                return UnitInterfaceCompareResult.CantCompare;
            }

            // The default unit has no interface fingerprint; a null name throws
            // NullReferenceException here.
            if (unitName.Length == 0)
            {
                throw new InvalidOperationException("IsInterfaceFingerprintOfflineOnlineEqual: Default SwUnit has got no fingerprint interface");
            }

            VelvoTroUnit offlineUnit = GetUnit(unitName, offlineTargetEntityInfo);
            VelvoTroUnit onlineUnit = GetUnit(unitName, onlineTargetEntityInfo);

            return IsInterfaceFingerprintOfflineOnlineEqual(offlineUnit, onlineUnit);
        }

        /// <summary>
        /// Compares the interface fingerprint fragments of a SW unit offline/online.
        /// </summary>
        /// <param name="unitName">Name of the SW unit.</param>
        /// <param name="offlineTargetEntityInfo">The offline target entity info.</param>
        /// <param name="onlineTargetEntityInfo">The online target entity info.</param>
        /// <returns>Returns the comparison result for each fingerprint fragment.</returns>
        public IDictionary<int, UnitInterfaceCompareResult> GetUnitInterfaceFingerprintFragments(string unitName, VelvoTroEntityInfo offlineTargetEntityInfo, VelvoTroEntityInfo onlineTargetEntityInfo)
        {
            if (string.IsNullOrEmpty(unitName))
            {
                throw new ArgumentException("'unitName' cannot be null or empty.", nameof(unitName));
            }

            if (offlineTargetEntityInfo == null)
            {
                throw new ArgumentNullException(nameof(offlineTargetEntityInfo));
            }

            if (onlineTargetEntityInfo == null)
            {
                throw new ArgumentNullException(nameof(onlineTargetEntityInfo));
            }

            var result = new Dictionary<int, UnitInterfaceCompareResult>();

            VelvoTroUnit offlineUnit = GetUnit(unitName, offlineTargetEntityInfo);
            VelvoTroUnit onlineUnit = GetUnit(unitName, onlineTargetEntityInfo);

            IEnumerable<IFingerprintFragment> offFragments = offlineUnit?.UnitFingerprints.FingerprintInfos.FirstOrDefault(x => x.Id == PublishedInterfaceFingerprintDataSource.Id.SerializableId)?.Fragments;
            IEnumerable<IFingerprintFragment> onFragments = onlineUnit?.UnitFingerprints.FingerprintInfos.FirstOrDefault(x => x.Id == PublishedInterfaceFingerprintDataSource.Id.SerializableId)?.Fragments;

            IDictionary<int, IFingerprintFragment> ToDict(IEnumerable<IFingerprintFragment> fragments)
            {
                var ret = new Dictionary<int, IFingerprintFragment>();

                if (fragments != null)
                {
                    foreach (IFingerprintFragment fragment in fragments)
                    {
                        if (ret.ContainsKey(fragment.Id) == true)
                        {
                            // A fragment id that occurs more than once on the same side is mapped
                            // to null, so that id is reported as CantCompare instead of picking
                            // one of the duplicates arbitrarily.
                            ret[fragment.Id] = null;
                        }
                        else
                        {
                            ret[fragment.Id] = fragment;
                        }
                    }
                }

                return ret;
            }

            // Only when both sides lack fragments is an empty result returned; if one side has
            // fragments, every id from that side is reported as CantCompare because the other side
            // looks up nothing.
            if (offFragments == null && onFragments == null)
            {
                return result; // Fail safe: Ignore if any of the fingerprints are null
            }

            IDictionary<int, IFingerprintFragment> dictOff = ToDict(offFragments);
            IDictionary<int, IFingerprintFragment> dictOn = ToDict(onFragments);
            // The union of ids from both sides is compared, so a fragment present on just one side
            // still appears in the result. For example offline ids {1,2} and online ids {2,3} give
            // entries for 1, 2 and 3, where 1 and 3 are CantCompare.
            IEnumerable<int> allFragmentIds = dictOff.Keys.Concat(dictOn.Keys).Distinct();

            foreach (int id in allFragmentIds)
            {
                IFingerprintFragment fragOff = null;
                IFingerprintFragment fragOn = null;

                // It may happen, that the old entity fingerprint,
                // does not contain all fragment id's
                // of the new entity fingerprint
                if (dictOff != null)
                {
                    dictOff.TryGetValue(id, out fragOff);
                }
                if (dictOn != null)
                {
                    dictOn.TryGetValue(id, out fragOn);
                }

                result.Add(id, this.IsFingerprintFragmentOfflineOnlineEqual(fragOff, fragOn));
            }

            return result;
        }

        private UnitInterfaceCompareResult IsInterfaceFingerprintOfflineOnlineEqual(VelvoTroUnit offlineUnit, VelvoTroUnit onlineUnit)
        {
            IFingerprintInfo offlineFingerprint = offlineUnit?.Fingerprints.FingerprintInfos.FirstOrDefault(x => x.Id == PublishedInterfaceFingerprintDataSource.Id.SerializableId);
            IFingerprintInfo onlineFingerprint = onlineUnit?.Fingerprints.FingerprintInfos.FirstOrDefault(x => x.Id == PublishedInterfaceFingerprintDataSource.Id.SerializableId);
            return IsFingerprintOfflineOnlineEqual(offlineFingerprint, onlineFingerprint);
        }

        private UnitInterfaceCompareResult IsFingerprintOfflineOnlineEqual(IFingerprintInfo offlineFingerprint, IFingerprintInfo onlineFingerprint)
        {
            // The Fingerprints collection is compared here, whereas the fragment method reads
            // UnitFingerprints.
            if (offlineFingerprint == null || !offlineFingerprint.IsValid || onlineFingerprint == null || !onlineFingerprint.IsValid)
            {
                return UnitInterfaceCompareResult.CantCompare;
            }

            bool equal = FingerprintHelper.CompareByteArrays(offlineFingerprint.Data.ToArray(), onlineFingerprint.Data.ToArray());
            if (!equal)
            {
                return UnitInterfaceCompareResult.NotEqual;
            }

            return UnitInterfaceCompareResult.Equal;
        }

        private UnitInterfaceCompareResult IsFingerprintFragmentOfflineOnlineEqual(IFingerprintFragment offlineFragment, IFingerprintFragment onlineFragment)
        {
            if (offlineFragment == null || onlineFragment == null)
            {
                return UnitInterfaceCompareResult.CantCompare;
            }

            bool equal = FingerprintHelper.CompareByteArrays(offlineFragment.RawData.ToArray(), onlineFragment.RawData.ToArray());
            if (!equal)
            {
                return UnitInterfaceCompareResult.NotEqual;
            }

            return UnitInterfaceCompareResult.Equal;
        }


        /// <summary>
        /// Sets the online partner entity
        /// </summary>
        /// <param name="plcEntity">The entity to set</param>
        internal void SetOnlineUnitsEntity(VelvoTroUnitManager plcEntity)
        {
            if (plcEntity == null)
            {
                return;
            }

            this.m_OnlineEntityUnitTarget = plcEntity;

        }

        /// <summary>
        /// Sets the offline partner entity
        /// </summary>
        /// <param name="plcEntity">The entity to set</param>
        internal void SetOfflineUnitsEntity(VelvoTroUnitManager plcEntity)
        {
            if (plcEntity == null)
            {
                return;
            }

            this.m_OfflineEntityUnitTarget = plcEntity;
        }

        /// <summary>
        /// Create a shadow copy from extern entity.
        /// </summary>
        /// <returns>Returns Enumeration of VelvoTroUnits, which are not in download set.</returns>
        private List<VelvoTroUnit> GetUnitEntitiesOutsideOfDownloadSet(List<ISplSwUnit> unitsToBeDownloaded, VelvoTroEntityInfo onlinePlcEntity)
        {
            List<VelvoTroUnit> localEntities = new List<VelvoTroUnit>();
            PlcEntityUnitTargetProvider onlineInfo = onlinePlcEntity?.GetEntityProvider<PlcEntityUnitTargetProvider>();

            if (onlineInfo?.Data?.UnitContainer == null)
            {
                return localEntities;
            }

            var downloadedUnitNames = new HashSet<string>();
            foreach (ISplSwUnit downloadedUnit in unitsToBeDownloaded)
            {
                downloadedUnitNames.Add(downloadedUnit.Name);
            }

            foreach (VelvoTroUnit onlineUnit in onlineInfo.Data.UnitContainer.Units)
            {
                if (!downloadedUnitNames.Contains(onlineUnit.Name))
                {
                    localEntities.Add(onlineUnit);
                }
            }

            return localEntities;
        }
        /// <summary>
        /// Algorithm to provide any possible smart unit entity e.g. unit hyperlink or current UnitInstanceEntityFramwork.
        /// </summary>
        /// <param name="entityInfo">Any int the PlcEntityInfo provided by PlcContentInfo</param>
        /// <returns>Reference into the entity, or null.</returns>
        private VelvoTroUnitManager GetPlcEntityUnitTarget(VelvoTroEntityInfo entityInfo)
        {
            if (entityInfo == null)
            {
                return null;
            }

            // UnitHyperlink
            PlcEntityUnitTargetProvider tmpInfo = entityInfo.GetEntityProvider<PlcEntityUnitTargetProvider>();

            // No Unit.
            if (tmpInfo?.Data?.UnitContainer == null)
            {
                return null;
            }

            return tmpInfo.Data;
        }

        /// <summary>
        /// Reads the properties of the specified Unit for new unit wizard.
        /// </summary>
        /// <param name="unitContainer">The Unit Container.</param>
        /// <param name="unitName">The Unit Name.</param>
        /// <param name="unitReferences">The references in the Unit.</param>
        /// <param name="unitsReferencingMe">The symbols in other units referring to Timers and Counters of this Unit.</param>
        /// <returns></returns>
        private bool ReadUnitEntity(VelvoTroUnitContainer unitContainer, string unitName, out List<(string, SwUnitReferenceTargetType, IEnumerable<int>)> unitReferences, out List<(string, IEnumerable<int>)> unitsReferencingMe)
        {
            unitReferences = new List<(string, SwUnitReferenceTargetType, IEnumerable<int>)>();
            unitsReferencingMe = new List<(string, IEnumerable<int>)>();

            VelvoTroUnit entityUnit = unitContainer?.Units?.FirstOrDefault(x => x.Name == unitName); // any unit
            if (entityUnit == null)
            {
                return false;
            }

            // Get the units which are referenced by this unit
            foreach (VelvoTroUnitReference tmpUnitReference in entityUnit.UnitReferences.References)
            {
                // The two reference-type enums are mapped by member name; Enum.Parse throws on a
                // name missing from the target enum.
                SwUnitReferenceTargetType tmpUnitReferenceTargetType = (SwUnitReferenceTargetType)Enum.Parse(typeof(SwUnitReferenceTargetType), tmpUnitReference.Type.ToString());
                // int.Parse throws on a non-numeric referenced element; a null element list gives
                // a null sequence.
                unitReferences.Add((tmpUnitReference.Name, tmpUnitReferenceTargetType, tmpUnitReference.ReferencedElements?.Select(int.Parse)));
            }

            // If the default unit is selected, list all units which have Timers and Counters
            if (unitName.Length == 0)
            {
                foreach (VelvoTroUnit tmpUnitEntity in unitContainer.Units)
                {
                    IEnumerable<VelvoTroUnitReference> timerAndCounterReferences = tmpUnitEntity.UnitReferences.References.Where(x => x.Type == PlcUnitReferenceTargetType.Timer || x.Type == PlcUnitReferenceTargetType.Counter);
                    if (timerAndCounterReferences.Any())
                    {
                        // A reference with null ReferencedElements contributes no elements to the
                        // sequence.
                        unitsReferencingMe.Add((tmpUnitEntity.Name, timerAndCounterReferences.SelectMany(x => x.ReferencedElements?.Select(int.Parse) ?? Enumerable.Empty<int>())));
                    }
                }
            }

            // Get the bits of my Symbols
            else
            {
                foreach (VelvoTroUnit tmpUnitEntity in unitContainer.Units)
                {
                    // SingleOrDefault throws if a unit holds two default references to this unit
                    // name.
                    VelvoTroUnitReference reference = tmpUnitEntity.UnitReferences.References.SingleOrDefault(x => x.Name == entityUnit.Name && x.Type == PlcUnitReferenceTargetType.Default);
                    if (reference != null)
                    {
                        unitsReferencingMe.Add((tmpUnitEntity.Name, reference.ReferencedElements?.Select(int.Parse)));
                    }
                }
            }

            return true;
        }

        private List<VelvoTroUnit> GetEntityUnitsReferencingDefaultUnit(VelvoTroUnitContainer unitContainer)
        {
            var unitReferencingDefaultUnit = new List<VelvoTroUnit>();

            foreach (VelvoTroUnit unit in unitContainer.Units)
            {
                foreach (VelvoTroUnitReference reference in unit.UnitReferences.References)
                {
                    if (reference.Type == PlcUnitReferenceTargetType.Timer || reference.Type == PlcUnitReferenceTargetType.Counter)
                    {
                        unitReferencingDefaultUnit.Add(unit);
                    }
                }
            }

            return unitReferencingDefaultUnit;
        }


        private void MergeTargetEntitySystemBlocks(VelvoTroSystemObjectContainer onlineSystemObjectsEntity, VelvoTroSystemObjectContainer offlineSystemObjectsEntity, ISplSwUnit unit)
        {
            var tmpNamedUnit = unit.Name;
            IEnumerable<VelvoTroSystemBlock> currentOfflineUnitSystemBlocks = offlineSystemObjectsEntity.GetSystemBlocksUsedInUnit(tmpNamedUnit);

            // All the System Blocks in the online
            Dictionary<string, VelvoTroSystemBlock> newSysBlockList = onlineSystemObjectsEntity.SystemBlockList.ToDictionary(x => x.Key, x => x.Value);

            // remove the current unit and then insert the unit again to get its actual state, the systemblock is not deleted since some other unit still uses it, it will be removed if no other unit uses this systemblock
            var tmpSysBlocksToDelete = new List<VelvoTroSystemBlock>();
            foreach (KeyValuePair<string, VelvoTroSystemBlock> tmpPlcSysBlockEntry in newSysBlockList)
            {
                // Online blocks no longer used by this unit offline lose the unit. A block left
                // with no users is dropped, even one this unit never used.
                if (!currentOfflineUnitSystemBlocks.Any(x => x.TypeGuid == tmpPlcSysBlockEntry.Value.TypeGuid))
                {
                    if (tmpPlcSysBlockEntry.Value.Units.Contains(tmpNamedUnit))
                    {
                        var tmpSysBlockUnits = tmpPlcSysBlockEntry.Value.Units.ToList();
                        tmpSysBlockUnits.Remove(tmpNamedUnit);
                        tmpPlcSysBlockEntry.Value.Units = tmpSysBlockUnits;
                    }

                    if (!tmpPlcSysBlockEntry.Value.Units.Any())
                    {
                        tmpSysBlocksToDelete.Add(tmpPlcSysBlockEntry.Value);
                    }
                }
            }

            foreach (VelvoTroSystemBlock tmpSysBlock in tmpSysBlocksToDelete)
            {
                newSysBlockList.Remove(tmpSysBlock.TypeGuid);
            }

            foreach (VelvoTroSystemBlock offSysBlock in currentOfflineUnitSystemBlocks)
            {
                if (newSysBlockList.TryGetValue(offSysBlock.TypeGuid, out VelvoTroSystemBlock onlineSysBlock))
                {
                    if (!onlineSysBlock.Units.Contains(tmpNamedUnit))
                    {
                        var tmpSysBlockUnits = onlineSysBlock.Units.ToList();
                        tmpSysBlockUnits.Add(tmpNamedUnit);
                        onlineSysBlock.Units = tmpSysBlockUnits;
                    }

                    if (onlineSysBlock.Rid != offSysBlock.Rid)
                    {
                        // The Rid follows the offline value, matching the renumbering the download
                        // applies.
                        onlineSysBlock.Rid = offSysBlock.Rid;
                    }
                }
                else
                {
                    // A new block copies all offline users, not just this unit; entries are shared
                    // by reference.
                    var tmpNewPlcSysBlock = new PlcSystemBlock { Rid = offSysBlock.Rid, VersionGuid = offSysBlock.VersionGuid, TypeGuid = offSysBlock.TypeGuid, Units = offSysBlock.Units };
                    newSysBlockList[tmpNewPlcSysBlock.TypeGuid] = tmpNewPlcSysBlock;
                }

            }

            onlineSystemObjectsEntity.SystemBlockList = newSysBlockList;
        }

        private void MergeTargetEntitySystemNamedValueTypes(VelvoTroSystemObjectContainer onlinePlcSystemBlockContainer,
            VelvoTroSystemObjectContainer offlinePlcSystemBlockContainer, ISplSwUnit unit)
        {
            if (!FeatureToggles.FeatureNamedValueTypesPlcLibraryOnline.IsFeatureEnabled())
            {
                // With the feature off, the online named-value-type list is wiped instead of
                // merged.
                onlinePlcSystemBlockContainer.SystemNamedValueTypeList = new Dictionary<string, VelvoTroSystemNamedValueType>();
                return;
            }

            var unitName = unit.Name;
            var currentOfflineUnitSystemNamedValueTypes = offlinePlcSystemBlockContainer.GetSystemNamedValueTypesUsedInUnit(unitName);

            // remove the current unit and then insert the unit again to get its actual state, the named value type is not deleted since some other unit still uses it, it will be removed if no other unit uses this systemblock
            var newSysNamedValueTypeList = RemoveInformationAboutSnvtsThatAreNotUsedOfflineFromOnline(onlinePlcSystemBlockContainer.SystemNamedValueTypeList, currentOfflineUnitSystemNamedValueTypes, unitName);
            MergeOfflineIntoOnline(currentOfflineUnitSystemNamedValueTypes, newSysNamedValueTypeList, unitName);

            onlinePlcSystemBlockContainer.SystemNamedValueTypeList = newSysNamedValueTypeList;
        }

        private static Dictionary<string, VelvoTroSystemNamedValueType> RemoveInformationAboutSnvtsThatAreNotUsedOfflineFromOnline(IReadOnlyDictionary<string, VelvoTroSystemNamedValueType> onlineSystemNamedValueTypes, IEnumerable<VelvoTroSystemNamedValueType> offlineSystemNamedValueTypes, string unitName)
        {
            var newSysNamedValueTypeList = onlineSystemNamedValueTypes.ToDictionary(x => x.Key.ToLowerInvariant(), x => x.Value);
            var tmpSysNamedValueTypesToDelete = new List<string>();
            var offlineFullyQualifiedNames = offlineSystemNamedValueTypes.Select(x => x.FullyQualifiedName.ToLowerInvariant())
                .ToHashSet();
            foreach (var namedValueTypeEntry in newSysNamedValueTypeList)
            {
                if (offlineFullyQualifiedNames.Contains(namedValueTypeEntry.Key))
                {
                    continue;
                }

                // named value type exists only online

                // opening a library that has been deleted offline will not remove entries in the online
                // we must not remove the unit association from snvts if the library was never opened in this online session,
                // because it results in a wrongly modified online library targetinfo
                if (namedValueTypeEntry.Value.Units.Contains(unitName))
                {
                    var newUnits = namedValueTypeEntry.Value.Units.ToHashSet();
                    newUnits.Remove(unitName);
                    namedValueTypeEntry.Value.Units = newUnits;
                }

                // remove snvts from the online portion that are no longer present offline and used in no other unit
                if (!namedValueTypeEntry.Value.Units.Any())
                {
                    tmpSysNamedValueTypesToDelete.Add(namedValueTypeEntry.Key);
                }
            }

            foreach (var systemNamedValueType in tmpSysNamedValueTypesToDelete)
            {
                newSysNamedValueTypeList.Remove(systemNamedValueType);
            }

            return newSysNamedValueTypeList;
        }

        private static void MergeOfflineIntoOnline(IEnumerable<VelvoTroSystemNamedValueType> offlineSystemNamedValueTypes, Dictionary<string, VelvoTroSystemNamedValueType> newSysNamedValueTypeList, string unitName)
        {
            foreach (VelvoTroSystemNamedValueType offSysNamedValueType in offlineSystemNamedValueTypes)
            {
                if (newSysNamedValueTypeList.TryGetValue(offSysNamedValueType.FullyQualifiedName.ToLowerInvariant(), out var onlineSysNamedValueType))
                {
                    // exists both online and offline

                    if (!onlineSysNamedValueType.Units.Contains(unitName))
                    {
                        var newUnits = onlineSysNamedValueType.Units.ToHashSet();
                        newUnits.Add(unitName);
                        onlineSysNamedValueType.Units = newUnits;
                    }

                    if (!onlineSysNamedValueType.Version.Equals(offSysNamedValueType.Version, StringComparison.Ordinal))
                    {
                        onlineSysNamedValueType.Version = offSysNamedValueType.Version;
                    }
                }
                else if (offSysNamedValueType.Units.Contains(unitName))
                {
                    var newSysNamedValueType = new PlcSystemNamedValueType
                    {
                        FullyQualifiedName = offSysNamedValueType.FullyQualifiedName,
                        Version = offSysNamedValueType.Version,
                        Units = new HashSet<string> { unitName }
                    };

                    newSysNamedValueTypeList[newSysNamedValueType.FullyQualifiedName.ToLowerInvariant()] = newSysNamedValueType;
                }
            }
        }

        private void MergeTargetEntitySystemConstants(VelvoTroSystemConstantContainer onlineSystemConstantsEntity, VelvoTroSystemConstantContainer offlineSystemConstantsEntity, ISplSwUnit unit)
        {
            IEnumerable<VelvoTroSystemConstant> currentOfflineUnitSystemConstants = offlineSystemConstantsEntity.GetSystemConstantsUsedInUnit(unit.Name);

            // All the System Constants in the online
            Dictionary<string, VelvoTroSystemConstant> newSysConstantList = onlineSystemConstantsEntity.SystemConstantList.ToDictionary(x => x.Key, x => x.Value);

            foreach (VelvoTroSystemConstant offSysConstant in currentOfflineUnitSystemConstants)
            {
                if (newSysConstantList.TryGetValue(offSysConstant.Name, out VelvoTroSystemConstant onlineSysConstant))
                {
                    if (!onlineSysConstant.Units.Contains(unit.Name))
                    {
                        var tmpSysConstantUnits = onlineSysConstant.Units.ToList();
                        tmpSysConstantUnits.Add(unit.Name);
                        onlineSysConstant.Units = tmpSysConstantUnits;
                    }

                    // Hosting unit and modified time follow the offline value so later conflict
                    // checks compare against the downloaded state.
                    onlineSysConstant.HostingUnit = offSysConstant.HostingUnit;
                    onlineSysConstant.ModifiedTime = offSysConstant.ModifiedTime;
                }
                else
                {
                    var tmpNewPlcSysConstant = new PlcSystemConstant
                    {
                        Name = offSysConstant.Name,
                        HostingUnit = offSysConstant.HostingUnit,
                        ModifiedTime = offSysConstant.ModifiedTime,
                        Units = new HashSet<string> { unit.Name }
                    };

                    newSysConstantList[tmpNewPlcSysConstant.Name] = tmpNewPlcSysConstant;
                }
            }

            onlineSystemConstantsEntity.SystemConstantList = newSysConstantList;
        }

        private void MergeTargetEntityUnit(VelvoTroUnitContainer onlineTargetUnitsEntity, VelvoTroUnitContainer offlineTargetUnitsEntity, ISplSwUnit unit)
        {
            // Delete unit if it is exist.
            VelvoTroUnit onlinePlcUnit = onlineTargetUnitsEntity.Units.FirstOrDefault(x => x.Name == unit.Name);
            VelvoTroUnit offlinePlcUnit = offlineTargetUnitsEntity.Units.FirstOrDefault(x => x.Name == unit.Name);

            if (offlinePlcUnit == null)
            {
                return;
            }

            if (onlinePlcUnit != null)
            {
                List<VelvoTroUnit> entunit = onlineTargetUnitsEntity.Units.ToList();
                entunit.Remove(onlinePlcUnit);
                onlineTargetUnitsEntity.Units = entunit;
            }

            // A clone is stored so later offline edits do not change the online record.
            onlinePlcUnit = (VelvoTroUnit)offlinePlcUnit.Clone();
            List<VelvoTroUnit> tmpOnlinePlcUnitList = onlineTargetUnitsEntity.Units.ToList();
            tmpOnlinePlcUnitList.Add(onlinePlcUnit);
            onlineTargetUnitsEntity.Units = tmpOnlinePlcUnitList;
        }

        private void RemoveOnlineOnlyUnitFromTargetEntitySystemBlocks(VelvoTroSystemObjectContainer onlineSystemObjectsEntity, string onlineOnlyUnit)
        {
            // All the System Blocks in the online
            List<VelvoTroSystemBlock> tmpOnlineSysBlocks = new List<VelvoTroSystemBlock>(onlineSystemObjectsEntity.SystemBlockList.Values);

            foreach (VelvoTroSystemBlock onlineSysBlock in tmpOnlineSysBlocks)
            {
                var tmpSysBlockUnits = onlineSysBlock.Units.ToList();
                tmpSysBlockUnits.Remove(onlineOnlyUnit);
                onlineSysBlock.Units = tmpSysBlockUnits;

                if (!onlineSysBlock.Units.Any())
                {
                    // The list is rebuilt per removal; iteration uses a snapshot of the values, so
                    // reassignment here is allowed.
                    Dictionary<string, VelvoTroSystemBlock> tmpSysBlockList = onlineSystemObjectsEntity.SystemBlockList.ToDictionary(x => x.Key, x => x.Value) as Dictionary<string, VelvoTroSystemBlock>;
                    tmpSysBlockList.Remove(onlineSysBlock.TypeGuid);
                    onlineSystemObjectsEntity.SystemBlockList = tmpSysBlockList;
                }
            }
        }

        private void RemoveOnlineOnlyUnitFromTargetEntityUnit(VelvoTroUnitContainer onlineTargetUnitsEntity, string onlineOnlyUnit)
        {
            // Remove onlyOnlineUnit.
            VelvoTroUnit onlinePlcUnit = onlineTargetUnitsEntity.Units.FirstOrDefault(x => x.Name == onlineOnlyUnit);
            if (onlinePlcUnit != null)
            {
                List<VelvoTroUnit> entunit = onlineTargetUnitsEntity.Units.ToList();
                entunit.Remove(onlinePlcUnit);
                onlineTargetUnitsEntity.Units = entunit;
            }
        }

        private void AddUsedSystemBlock(VelvoTroSystemBlock sysBlock, HashSet<string> unitsToBeDownloaded, HashSet<string> usedSystemBlocks)
        {
            bool isUsedInUnit = false;

            // Check if system block is used by a default unit what means that unit should always have at least one unit string
            if (unitsToBeDownloaded.Count > 0)
            {
                foreach (string tmpUnit in unitsToBeDownloaded)
                {
                    if (sysBlock.Units.Contains(tmpUnit))
                    {
                        // yes for sure this is used in this unit to be downloaded
                        isUsedInUnit = true;
                        break;
                    }
                }
            }
            else
            {// we have default unit here with empty unit name
                // An empty download set means only the default unit, named by the empty string, is
                // considered.
                string tmpDefaultUnit = "";
                if (sysBlock.Units.Contains(tmpDefaultUnit))
                {
                    // yes for sure this is used in this unit to be downloaded
                    isUsedInUnit = true;
                }
            }

            if (isUsedInUnit && !usedSystemBlocks.Contains(sysBlock.TypeGuid))
            {
                usedSystemBlocks.Add(sysBlock.TypeGuid);
            }
        }

        private void AddUsedSystemConstant(VelvoTroSystemConstant sysConstant, HashSet<string> unitsToBeDownloaded, HashSet<string> usedSystemConstants)
        {
            bool isUsedInUnit = false;

            // Check if system block is used by a default unit what means that unit should always have at least one unit string
            if (unitsToBeDownloaded.Count > 0)
            {
                foreach (string tmpUnit in unitsToBeDownloaded)
                {
                    if (sysConstant.Units.Contains(tmpUnit))
                    {
                        // yes for sure this is used in this unit to be downloaded
                        isUsedInUnit = true;
                        break;
                    }
                }
            }
            else
            {// we have default unit here with empty unit name
                const string DefaultUnitName = "";
                if (sysConstant.Units.Contains(DefaultUnitName))
                {
                    // yes for sure this is used in this unit to be downloaded
                    isUsedInUnit = true;
                }
            }

            if (isUsedInUnit && !usedSystemConstants.Contains(sysConstant.Name))
            {
                usedSystemConstants.Add(sysConstant.Name);
            }
        }

        private void VerifyConflictSystemBlock(VelvoTroSystemBlock offlineSystemBlock, VelvoTroSystemBlock onlineSystemBlock, HashSet<string> unitsToBeDownloaded, HashSet<string> conflictsSystemBlocks, HashSet<string> unitsForResolvingConflicts)
        {
            // Version or Rid is different we need to check if it conflicting
            // Are other units using this systemblock typeGuid which are not downloaded.

            bool isConflicting = false;

            // An empty download set never yields a conflict here, even though AddUsedSystemBlock
            // treats an empty set as the default unit.
            if (unitsToBeDownloaded.Count > 0)
            {
                isConflicting = IsThereUnitWhichUsesConstantAndIsNotDownloaded(onlineSystemBlock.Units, unitsToBeDownloaded);
            }

            if (isConflicting)
            {
                // yes there any unit using it which is not downloaded and versionGuid is different
                conflictsSystemBlocks.Add(offlineSystemBlock.TypeGuid);
                // All online users are added, including units already in the download set; callers
                // must subtract those themselves if they want only the extra units.
                unitsForResolvingConflicts.AddRange(onlineSystemBlock.Units);
            }
        }

        private void VerifyConflictSystemNamedValueType(VelvoTroSystemNamedValueType offlineSystemNvt, VelvoTroSystemNamedValueType onlineSystemNvt, HashSet<string> unitsToBeDownloaded, HashSet<string> conflictsSystemNvts, HashSet<string> unitsToResolveConflicts)
        {
            // We need to check if it conflicting
            // Are other units using this systemblock typeGuid which are not downloaded.
            bool isConflicting = false;

            if (unitsToBeDownloaded.Count > 0)
            {
                // A system named value type conflicts only when some online user is left out of
                // the download and at least one online or offline user is downloaded; an isolated
                // version change does not conflict.
                isConflicting = IsThereUnitWhichUsesConstantAndIsNotDownloaded(onlineSystemNvt.Units, unitsToBeDownloaded) &&
                                AtLeastOneAffectedUnitIsDownloaded(
                                    onlineSystemNvt.Units,
                                    offlineSystemNvt.Units,
                                    unitsToBeDownloaded);
            }

            if (isConflicting)
            {
                // yes there any unit using it which is not downloaded and versionGuid is different
                conflictsSystemNvts.Add(offlineSystemNvt.FullyQualifiedName);
                unitsToResolveConflicts.AddRange(onlineSystemNvt.Units);
            }
        }

        private bool AtLeastOneAffectedUnitIsDownloaded(IEnumerable<string> onlineUnitsWithSnvtUsage, IEnumerable<string> offlineUnitsWithSvntUsage, HashSet<string> unitsToBeDownloaded)
        {
            foreach (string unit in onlineUnitsWithSnvtUsage)
            {
                if (unitsToBeDownloaded.Contains(unit))
                {
                    return true;
                }
            }

            foreach (string unit in offlineUnitsWithSvntUsage)
            {
                if (unitsToBeDownloaded.Contains(unit))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsThereUnitWhichUsesConstantAndIsNotDownloaded(IEnumerable<string> unitsUsingConstant, HashSet<string> unitsToBeDownloaded)
        {
            foreach (string unit in unitsUsingConstant)
            {
                if (!unitsToBeDownloaded.Contains(unit))
                {
                    // yes there any unit using it which is not downloaded
                    return true;
                }
            }

            return false;
        }

        private void AddBlockNumber(IReadOnlyDictionary<PlcBlockClass, List<int>> inputList, Dictionary<BlockClass, HashSet<int>> totalList, Dictionary<BlockClass, int> maxNumber)
        {
            foreach (PlcBlockClass tmpBlockClass in inputList.Keys)
            {
                // Need to parse it to keep types in sync
                BlockClass tmpTypesBlockClass = (BlockClass)Enum.Parse(typeof(BlockClass), tmpBlockClass.ToString());
                if (totalList.ContainsKey(tmpTypesBlockClass) == false)
                {
                    totalList[tmpTypesBlockClass] = new HashSet<int>();
                }

                if (maxNumber.ContainsKey(tmpTypesBlockClass) == false)
                {
                    maxNumber[tmpTypesBlockClass] = 0;
                }

                HashSet<int> tmpHashSet = totalList[tmpTypesBlockClass];
                int tmpMaxNumber = maxNumber[tmpTypesBlockClass];

                foreach (int tmpNumber in inputList[tmpBlockClass])
                {
                    tmpHashSet.Add(tmpNumber);
                    if (tmpMaxNumber < tmpNumber)
                    {
                        tmpMaxNumber = tmpNumber;
                    }
                }

                totalList[tmpTypesBlockClass] = tmpHashSet;
                maxNumber[tmpTypesBlockClass] = tmpMaxNumber;
            }
        }

        private void CheckConflicts(
            Dictionary<string, int> onlineBlockNamesAndNumbers,
            Dictionary<BlockClass, HashSet<int>> onlineUsedBlockNumbers,
            Dictionary<BlockClass, Dictionary<int, IIECPLObject>> offlineBlocks,
            List<IIECPLObject> conflictObjects)
        {
            foreach (BlockClass tmpClass in offlineBlocks.Keys)
            {
                if (onlineUsedBlockNumbers.TryGetValue(tmpClass, out HashSet<int> tmpBlockNumberList))
                {
                    Dictionary<int, IIECPLObject> tmpObjectList = offlineBlocks[tmpClass];

                    foreach (int tmpNumber in tmpObjectList.Keys)
                    {
                        // An offline number already taken by a unit outside the download conflicts
                        // unless the online block with the same name already carries that number.
                        if (tmpBlockNumberList.Contains(tmpNumber) == true) // Possible Conflict
                        {
                            if (onlineBlockNamesAndNumbers.TryGetValue(tmpObjectList[tmpNumber].Name, out int onlineNumber))
                            {
                                if (tmpNumber == onlineNumber) // Not a conflict, the online block already has this number
                                {
                                    continue;
                                }
                            }

                            conflictObjects.Add(tmpObjectList[tmpNumber]);
                        }
                    }
                }
            }
        }

        private Dictionary<string, int> GetOnlineBlockNamesAndNumbers(VelvoTroContentInfo onlinePlcContentInfo)
        {
            var result = new Dictionary<string, int>();
            if (onlinePlcContentInfo != null)
            {
                foreach (VelvoTroEntityInfo plcEntity in onlinePlcContentInfo.GetEntities())
                {
                    PlcEntityBlock tmpProvider = plcEntity.GetEntityProvider<PlcEntityBlock>();

                    if (tmpProvider != null)
                    {
                        // Dictionary.Add throws if two online block entities share a name.
                        result.Add(tmpProvider.Name, tmpProvider.Number);
                    }
                }
            }
            return result;
        }
    }
}
