/*
 * Decides, for a download limited to software units, which blocks, OB events, tag areas,
 * constants, tag tables, units and documents are filtered out. Every check first reads the shared
 * unit load context, and none filters anything when units are unsupported or the whole software is
 * downloaded. Blocks and tag tables follow three modes. A non-unit download filters items of named
 * units, a whole-units download filters items with no unit, and otherwise items outside the
 * selected units are filtered. Unit names come from compiled PLC content info looked up by RID.
 * AdaptLoadItemsForUnitDownload also changes download items in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
    internal class UnitFilterRuleImplementation : Rule
    {
        /// <summary>
        /// Taken from the load context's data in the constructor; every filter decision reads its
        /// mode flags, selected unit names and content info from here.
        /// </summary>
        private readonly IUnitLoadContext m_UnitLoadContext;
         

        public UnitFilterRuleImplementation(IOfflineModel offlineModel, IOnlineModel onlineModel, IPlusLoadContext loadContext) :
            base(offlineModel, onlineModel, loadContext)
        {
            this.m_UnitLoadContext = loadContext.LoadContextData.UnitLoadContext;
        }

        /// <summary>
        /// Returns true when the block is filtered out. A null offlineBlock means the block exists
        /// only online.
        /// </summary>
        public bool FilterBlocks(ICoreObject offlineBlock, Siemens.Automation.OMSPlus.Managed.Object onlineBlock)
        {
            if (offlineBlock == null && onlineBlock == null)
            {
                // Only both sides missing is an error; either one alone is a valid one-sided
                // block.
                throw new ArgumentNullException("offlineBlock");
            }

            // Without unit support, or when all software is downloaded, no block is filtered.
            if (!m_UnitLoadContext.IsSupportUnit || m_UnitLoadContext.IsDownloadWholeSW) return false;

            VelvoTroEntityInfo plcEntityInfo;

            if (offlineBlock == null)
            {
                // The null-conditional call means that missing online content info leaves the
                // entity null, which falls through to the not-compiled return below.
                plcEntityInfo = m_UnitLoadContext.OnlinePlcContentInfo?.GetEntity(new EntityInstanceRid(onlineBlock.RID.RID));
            }
            else
            {
                if (offlineBlock.IsTypeOf(typeof(OrganizationBlockEventData)))
                {
                    // Unit contains no OBs
                    return false;
                }

                // The offline block's RID is converted to an entity id and looked up in the
                // offline content info.
                plcEntityInfo = m_UnitLoadContext.OfflinePlcContentInfo.GetEntity(LoadContext.RidService.GetBlockRid(offlineBlock).ToEntityInstanceId());
            }

            if (plcEntityInfo == null)
            {
                // block was not compiled
                return false;
            }

            PlcEntityBlock plcBlockInfo = PlcContentFactory.GetEntityProvider<PlcEntityBlock>(plcEntityInfo);
            if (plcBlockInfo == null) return false;
            string unitName;
            UnitElementAccess unitElementAccess;
            string typeGUID;
            // The result is false if the entity's unit properties can't be read; unitName, access
            // mode and typeGUID are filled only on success.
            if (!m_UnitLoadContext.UnitPlcEntityAccess.ReadBlockEntityProperties(plcEntityInfo, out unitName, out unitElementAccess, out typeGUID))
            {
                return false;
            }

            BlockClass blockType = plcBlockInfo.BlockType;
            string blockName = plcBlockInfo.Name;
            // A non-empty typeGUID means a type-backed block is checked against system block sets.
            // Otherwise, in a unit download the selected-unit rules apply. In any other download,
            // a block is filtered only when it belongs to a named unit, e.g. unit "Conveyor" gives
            // true and "" gives false.
            return typeGUID.IsNotEmpty() ? IsBlockUdtOrSdt(blockType, typeGUID) : m_UnitLoadContext.IsUnitDownload ? IsBlockFilteredWithinUnitDownload(unitName, blockType, blockName) : unitName.IsNotEmpty();
        }

        /// <summary>
        /// A block with an empty unit name counts as unitless. Example: with selected units {"A"}
        /// and not whole-units, unit "B" gives true and "A" gives false.
        /// </summary>
        private bool IsBlockFilteredWithinUnitDownload(string unitName, BlockClass blockType, string blockName)
        {
            // The blockType comparison is done on the int values of the enum.
            if (unitName.IsEmpty() && ( (int) blockType == (int) BlockClass.DB ) && m_UnitLoadContext.PLCRelations.Contains(blockName))
            {
                // Since V17 we couldn't download BLOCK PLCRELATIONS and we must exclude it from compare and download.
                return !m_UnitLoadContext.UnitNamesToDownload.Contains(unitName);
            }
            
            // A whole-units download filters only unitless blocks; otherwise a block is filtered
            // when its unit isn't among the selected names.
            return m_UnitLoadContext.IsDownloadWholeUnits ? unitName.IsEmpty() : !m_UnitLoadContext.UnitNamesToDownload.Contains(unitName);
        }

        /// <summary>
        /// Returns true only when the block is neither a user- nor a system-defined data type and
        /// its typeGUID appears in neither the used nor the deleted system block set.
        /// </summary>
        private bool IsBlockUdtOrSdt(BlockClass blockType, string typeGUID)
        {
            return blockType != BlockClass.UserDefinedDataType &&
                   blockType != BlockClass.SystemDefinedDataType &&
                   !( m_UnitLoadContext.UsedSystemBlocks.Contains(typeGUID) || m_UnitLoadContext.DeletedSystemBlocks.Contains(typeGUID) );
        }

        /// <summary>
        /// Returns true when the OB event is filtered out. A null offlineEvent means the event
        /// exists only online.
        /// </summary>
        public bool FilterEvents(ICoreObject offlineEvent, Siemens.Automation.OMSPlus.Managed.Object onlineEvent)
        {
            if (offlineEvent == null && onlineEvent == null)
            {
                throw new ArgumentNullException("offlineEvent");
            }

            bool retVal = false;
            if (!m_UnitLoadContext.IsSupportUnit || m_UnitLoadContext.IsDownloadWholeSW)
                return false;

            VelvoTroEntityInfo plcEntityInfo;
            if (offlineEvent == null)
            {
                plcEntityInfo = m_UnitLoadContext.OnlinePlcContentInfo?.GetEntity(new EntityInstanceRid(onlineEvent.RID.RID));
            }
            else
            {
                // Only organization block event data is handled on the offline side; anything else
                // is never filtered.
                if (!offlineEvent.IsTypeOf(typeof(OrganizationBlockEventData)))
                {
                    // interrupt event ?
                    return false;
                }

                // The event RID comes from the global RID service and is narrowed to uint for the
                // entity lookup.
                uint rid = (uint)new RidServiceFactory().GetGlobalRidService().GetEventRid(offlineEvent);
                plcEntityInfo = m_UnitLoadContext.OfflinePlcContentInfo.GetEntity(new EntityInstanceRid(rid));
            }

            if (plcEntityInfo == null)
            {
                // event was not compiled
                return false;
            }
            bool fsystemStartupOB;
            List<string> unitNames;

            // unitNames lists every unit the event is attached to. Here "" stands for the unitless
            // part.
            if (m_UnitLoadContext.UnitPlcEntityAccess.ReadEventEntityProperties(plcEntityInfo, out fsystemStartupOB, out unitNames) == false)
            {

                return false;
            }

            if (!m_UnitLoadContext.IsUnitDownload)
            {
                // In a non-unit download, an event is filtered unless it is tied to the unitless
                // part.
                if (!unitNames.Contains(""))
                {
                    retVal = true;
                }
            }
            else
            {
                if (m_UnitLoadContext.IsDownloadWholeUnits)
                {
                    // A whole-units download filters events with no units or only the unitless
                    // one; e.g. {""} gives true and {"", "A"} gives false.
                    if (unitNames.Count == 0 || (unitNames.Count == 1 && unitNames[0] == ""))
                    {
                        retVal = true;
                    }
                }
                else
                {
                    bool isContained = false;
                    
                    // An event stays when any of its units is selected. For example, {"A","B"}
                    // with {"B"} selected gives false.
                    foreach (var unitName in unitNames)
                    {
                        if (m_UnitLoadContext.UnitNamesToDownload.Contains(unitName))
                        {
                            isContained = true;
                            break;
                        }
                    }

                    if(!isContained)
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The return value says whether the rule decided anything; filterState carries the
        /// decision. Units unsupported or a whole-software download give false, which leaves the
        /// area to other rules.
        /// </summary>
        public bool FilterTagArea(SimaticAddressRange area, out bool filterState)
        {
            filterState = false;
            if (!m_UnitLoadContext.IsSupportUnit || m_UnitLoadContext.IsDownloadWholeSW)
                return false;

            // The first selected unit whose tags changed in this area keeps the area (filterState
            // false). If there are no selected units, or none changed, the area is filtered.
            foreach (var unitName in m_UnitLoadContext.UnitNamesToDownload)
            {
                if (m_UnitLoadContext.IsTagChangedInUnit(unitName, area))
                {
                    filterState = false;
                    return true;
                }
            }

            filterState = true;
            return true;
        }

        /// <summary>
        /// Uses the same pattern as FilterTagArea, but asks each selected unit whether its
        /// constants changed.
        /// </summary>
        public bool FilterConstants(out bool filterState)
        {
            filterState = false;
            if (!m_UnitLoadContext.IsSupportUnit || m_UnitLoadContext.IsDownloadWholeSW)
                return false;

            foreach (var unitName in m_UnitLoadContext.UnitNamesToDownload)
            {
                if (m_UnitLoadContext.IsConstantChangedInUnit(unitName))
                {
                    filterState = false;
                    return true;
                }
            }

            filterState = true;
            return true;
        }

        public bool FilterTagTables(VelvoTroTagTable offlineTagTable, VelvoTroTagTable onlineTagTable)
        {
            if (offlineTagTable == null && onlineTagTable == null)
            {
                throw new ArgumentNullException("offlineTagTable");
            }

            if (!m_UnitLoadContext.IsSupportUnit || m_UnitLoadContext.IsDownloadWholeSW)
                return false;

            // The offline container's unit name wins, and the online one is used only when the
            // offline one is null. A null name on both sides leaves the table unfiltered.
            string unitName = (offlineTagTable?.TagTablesContainer?.UnitName ?? onlineTagTable?.TagTablesContainer?.UnitName);
            if (unitName == null)
            {
                return false;
            }

            // The same three download modes as for blocks: non-unit filters named units,
            // whole-units filters unitless tables, and otherwise unselected units are filtered.
            if (!m_UnitLoadContext.IsUnitDownload)
            {
                if (!unitName.IsEmpty())
                {
                    return true;
                }
            }
            else
            {
                if (m_UnitLoadContext.IsDownloadWholeUnits)
                {
                    if (unitName.IsEmpty())
                    {
                        return true;
                    }
                }
                else
                {
                    if (!m_UnitLoadContext.UnitNamesToDownload.Contains(unitName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Filters unit objects by name. A non-unit download filters every named unit, a
        /// whole-units download filters none, and otherwise only units that aren't selected are
        /// filtered.
        /// </summary>
        public bool FilterUnits(IObjectDescription offlineUnit, IObjectDescription onlineUnit)
        {
            if (offlineUnit == null && onlineUnit == null)
            {
                throw new ArgumentNullException("offlineUnit");
            }

            if (!m_UnitLoadContext.IsSupportUnit || m_UnitLoadContext.IsDownloadWholeSW)
                return false;

            string unitName = (offlineUnit?.Name ?? onlineUnit?.Name);
            if (unitName == null)
            {
                return false;
            }

            if (!m_UnitLoadContext.IsUnitDownload)
            {
                return true;
            }
            
            if (m_UnitLoadContext.IsDownloadWholeUnits)
            {
                return false;
            }
            
            if (!m_UnitLoadContext.UnitNamesToDownload.Contains(unitName))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Documents are filtered only in a unit download of selected units, never in a whole-units
        /// or whole-software download.
        /// </summary>
        public bool FilterDocuments(VelvoTroDocument offlineDocument, VelvoTroDocument onlineDocument)
        {
            if (offlineDocument == null && onlineDocument == null)
            {
                throw new ArgumentNullException("offlineDocument");
            }

            if (!m_UnitLoadContext.IsSupportUnit || m_UnitLoadContext.IsDownloadWholeSW || m_UnitLoadContext.IsDownloadWholeUnits)
                return false;

            if (!m_UnitLoadContext.IsUnitDownload)
            {
                return false;
            }

            // The offline document's unit name wins over the online one.
            string unitName = offlineDocument?.UnitName ?? onlineDocument?.UnitName;
            if (!m_UnitLoadContext.UnitNamesToDownload.Contains(unitName))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Finds blocks that compare as equal and skipped, yet sit in different units offline and
        /// online. Such a block is listed in both only-offline and only-online lists by the same
        /// Id. When the online unit is selected but the offline one isn't, both descriptions are
        /// returned and the item is switched to name-differs / upload-and-compare.
        /// </summary>
        public HashSet<IBlockDescription> AdaptLoadItemsForUnitDownload(IList<IBlockDescription> onlyOfflineBlocks, IList<IBlockDescription> onlyOnlineBlocks)
        {
            HashSet<IBlockDescription> missingHashBlocksInSelUnits = new HashSet<IBlockDescription>();
            var unitLoadContext = this.m_UnitLoadContext;
            if (!unitLoadContext.IsSupportUnit || unitLoadContext.IsDownloadWholeSW)
            {
                return missingHashBlocksInSelUnits;
            }

            // Only plain block items that compare as equal and are marked SKIP are candidates.
            var movedBlocks = LoadContext.LoadContextData.DownloadItems.Values
                .Where(block => block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.ONLINE_OFFLINE_EQUAL && block.Action == PlusDownloadAction.SKIP)
                .Cast<PlusLoadContextData.PlusDownloadBlock>();

            foreach (var block in movedBlocks)
            {
                var id = block.m_Id;
                // Each lookup scans the whole list, so the cost grows with the number of
                // candidates times the list sizes.
                var symbolOffline = onlyOfflineBlocks.FirstOrDefault(description => description.Id == id);
                var symbolOnline = onlyOnlineBlocks.FirstOrDefault(description => description.Id == id);

                // A block missing from either list isn't treated as moved.
                if (symbolOffline == null || symbolOnline == null)
                {
                    continue;
                }


                string offlineUnitName = GetUnitName(block, m_UnitLoadContext.OfflinePlcContentInfo);
                string onlineUnitName = GetUnitName(block, m_UnitLoadContext.OnlinePlcContentInfo);
                // The same unit on both sides means the block didn't move between units.
                if (offlineUnitName == onlineUnitName)
                {
                    continue;
                }

                var unitsToDownload = unitLoadContext.UnitNamesToDownload;
                // Example: online unit "A" is selected and offline unit "B" isn't, so the block is
                // marked. The reverse, or both selected, leaves it unchanged.
                if (unitsToDownload.Contains(onlineUnitName) && !unitsToDownload.Contains(offlineUnitName))
                {
                    missingHashBlocksInSelUnits.Add(symbolOffline);
                    missingHashBlocksInSelUnits.Add(symbolOnline);
                    // The item's state fields are changed in place in the load context's download
                    // items.
                    block.m_CompareState = PlusDownloadCompareState.ONLINE_OFFLINE_NAME;
                    block.m_Action = PlusDownloadAction.UPLOAD_AND_COMPARE;
                }
            }

            return missingHashBlocksInSelUnits;
        }

        /// <summary>
        /// Returns the block's unit name from the given content info. An empty string is returned
        /// when the content info is null, the entity is missing or its properties can't be read.
        /// </summary>
        private string GetUnitName(IPlusDownloadItem downloadItem, VelvoTroContentInfo plcContentInfo)
        {
            var unitName = string.Empty;
            if (plcContentInfo == null)
            {
                return unitName;
            }

            var entity = plcContentInfo.GetEntity(downloadItem.Id.ToEntityInstanceId());
            string typeGUID;
            UnitElementAccess accessMode;

            if (entity != null && m_UnitLoadContext.UnitPlcEntityAccess.ReadBlockEntityProperties(entity, out unitName, out accessMode, out typeGUID))
            {
                return unitName;
            }
            // A failed read may already have written to unitName, so an explicit empty string is
            // returned.
            return string.Empty;
        }
    }
}
