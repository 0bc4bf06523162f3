/*
 * Builds the PLC's type-to-instance mapping table as a byte array. It reads the current table from
 * the PLC (except for Delete commands), applies the pending download items to it, sorts it by key
 * and writes it out as consecutive pairs of uint values. Each entry takes 8 bytes, key first and
 * value second, in BitConverter's platform byte order. Delete items remove entries by value, and
 * other items add an entry keyed by a type info RID when that key is not yet present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
    internal class CreateTypeInstanceMappingTable : ICreateTypeInstanceMappingTable
    {
        private const uint MappingTableAid = 4275;

        PlusDownloadAbstractTransformator m_PlusDownloadAbstractTransformator;

        public CreateTypeInstanceMappingTable(PlusDownloadAbstractTransformator plusDownloadAbstractTransformator)
        {
            m_PlusDownloadAbstractTransformator = plusDownloadAbstractTransformator;
        }

        /// <summary>
        /// A caller-supplied dictionary is changed in place by UpdateMappingTable.
        /// </summary>
        public byte[] CreateMappingTable(Dictionary<uint, uint> onlineMappingTable = null)
        {
            if (onlineMappingTable == null)
            {
                onlineMappingTable = GetOnlineMappingTable();
            }

            UpdateMappingTable(onlineMappingTable);

            var sortedMapping = SortMainContainer(onlineMappingTable);

            // Example: {5→9, 2→7} becomes 2, 7, 5, 9, which gives 16 bytes.
            return sortedMapping.SelectMany(BitConverter.GetBytes).ToArray();
        }

        private static PEArray<uint> SortMainContainer(Dictionary<uint, uint> onlineMappingTable)
        {
            PEArray<uint> sortedMapping = new PEArray<uint>();

            // Sorting by key makes the output independent of the dictionary's enumeration order.
            foreach (var mapping in onlineMappingTable.OrderBy(b => b.Key))
            {
                sortedMapping.AddRange(new[] { mapping.Key, mapping.Value });
            }

            return sortedMapping;
        }

        public Dictionary<uint, uint> GetOnlineMappingTable()
        {
            var type2InstanceMapping = new Dictionary<uint, uint>();

            // For a Delete command the reading from the PLC is skipped and the table starts empty.
            if (m_PlusDownloadAbstractTransformator.LoadContextData.Command != PlusDownloadCommand.Delete)
            {
                var serialData = new Value();
                var blockRid = new Rid((uint)m_PlusDownloadAbstractTransformator.RidService.GetEsInfoRid(EsSourceInfoShape.TypeInstanceMapping));
                var aid = new Aid(MappingTableAid);
                var index = -1;

                var error = m_PlusDownloadAbstractTransformator.LoadContext.LoadConnection.ClientSession.GetVariableRemote(blockRid, aid, ref serialData, ref index);
                using (serialData)
                {
                    // A failed read or value conversion returns an empty table without reporting
                    // the error.
                    if (error.Failed)
                    {
                        return type2InstanceMapping;
                    }

                    byte[] onlineMappingTable = null;
                    error = serialData.GetValue(ref onlineMappingTable);
                    if (error.Failed)
                    {
                        return type2InstanceMapping;
                    }

                    // Each 8-byte chunk is one entry: the first four bytes are the key, the next
                    // four the value.
                    for (int i = 0; i < onlineMappingTable.Length; i += 8)
                    {
                        uint shapeRid = BitConverter.ToUInt32(onlineMappingTable, i);
                        uint blockShapeRid = BitConverter.ToUInt32(onlineMappingTable, i + 4);
                        type2InstanceMapping.Add(shapeRid, blockShapeRid);
                    }
                }
            }

            return type2InstanceMapping;
        }

        private void UpdateMappingTable(Dictionary<uint, uint> mapping)
        {
            // Only PlusDownloadBlock items with an action other than NoAction are applied.
            foreach (var downloadItem in GetBlocksToLoad())
            {
                if (downloadItem.Value.Action == PlusDownloadAction.Delete)
                {
                    RemoveItemFromMappingTable(mapping, downloadItem.Value.Id);
                }
                else
                {
                    AddItemToMappingTable(mapping, downloadItem.Value.Id);
                }
            }
        }

        private void AddItemToMappingTable(Dictionary<uint, uint> mapping, OnlineID offlineBlockId)
        {
            ICoreObject block = m_PlusDownloadAbstractTransformator.OfflineModel?.GetOfflineObject(offlineBlockId);
            if (block == null)
            {
                return;
            }

            var iecplObj = IecplUtilities.GetIECPLObject(block);
            if (iecplObj == null)
            {
                return;
            }

            // Only data blocks and instance data blocks get a substitute type object; for any
            // other block type it is null.
            var type = (iecplObj.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.DataBlock ||
                            iecplObj.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.InstanceDataBlock) ?
                       ((IGlobalRidService)m_PlusDownloadAbstractTransformator.RidService).GetDbSubstituteObject(block) :
                       null;
            uint typeInfoRid = GetTypeInfoRid(iecplObj, block, type);

            // An existing key is kept, so the first mapping for a type info RID wins.
            if (mapping.ContainsKey(typeInfoRid))
            {
                return;
            }

            uint blockOnlineRid = (uint)m_PlusDownloadAbstractTransformator.RidService.GetBlockRid(type);

            // When GetBlockRid yields 0, the block's own RID is used as the value.
            if (blockOnlineRid == 0)
            {
                blockOnlineRid = (uint)(offlineBlockId as OnlineRid);
            }

            mapping.Add(typeInfoRid, blockOnlineRid);
        }
        
        private void RemoveItemFromMappingTable(Dictionary<uint, uint> mapping, OnlineID offlineBlockId)
        {
            // During a Delete command no entries are removed.
            if (m_PlusDownloadAbstractTransformator.LoadContextData.Command != PlusDownloadCommand.Delete)
            {
                // Finds the first entry whose value is this block's RID. If none matches, the
                // default pair's key 0 is removed, which only has an effect when a key 0 exists.
                uint key = mapping.Where(x => (x.Value == (uint)(OnlineRid)offlineBlockId)).FirstOrDefault().Key;

                mapping.Remove(key);
            }
        }

        private uint GetTypeInfoRid(IIECPLObject iecplObject, ICoreObject block, ICoreObject type)
        {
            uint typeInfoRid;
            // The key is a substitute RID when a type object exists; otherwise it is derived from
            // the block itself.
            if (type != null)
            {
                typeInfoRid = (uint)((IGlobalRidService)m_PlusDownloadAbstractTransformator.RidService).CreateDbSubstituteRid(block, type);
            }
            else
            {
                typeInfoRid = (uint)RIdCreationHelper.CreateRidFromBlock(iecplObject);
            }

            return typeInfoRid;
        }

        public IEnumerable<KeyValuePair<OnlineID, Welrator.PlcLanguages.BlockLogic.IPlusDownloadItem>> GetBlocksToLoad()
        {
            // The query is lazy and reads the download items each time it is enumerated.
            var blocksToLoad = m_PlusDownloadAbstractTransformator.LoadContextData.DownloadItems
                                    .Where(downloadItem => downloadItem.Value is PlusLoadContextData.PlusDownloadBlock)
                                    .Where(block => (block.Value.Action != PlusDownloadAction.NoAction));
            return blocksToLoad;
        }

    }
}
