/*
 * Turns the pending download items of a PLUS load context into OPC UA check data. Each item is
 * sorted into a tag-area entry, a data-block entry, or nothing. Added data blocks get a provider
 * matched to whether they are instance or global DBs, and every other data block gets the default
 * provider.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckDataProvider : IOpcUaCheckDataProvider
    {
        private readonly IPlusLoadContextData m_PlusLoadContextData;

        public OpcUaCheckDataProvider(IPlusLoadContextData plusLoadContextData)
        {
            m_PlusLoadContextData = plusLoadContextData ?? throw new ArgumentNullException("plusLoadContextData");
        }

        public IOpcUaCheckData GetOpcUaCheckData()
        {
            IList<OpcUaCheckTagAreaData> opcUaCheckTagAreasData = new List<OpcUaCheckTagAreaData>();
            IList<OpcUaCheckDataBlockData> opcUaCheckDataBlocksData = new List<OpcUaCheckDataBlockData>();
            // Items are visited in the dictionary's value order. The resulting lists keep that
            // order, which is also the order in which OpcUaChecker tests added blocks.
            foreach (IPlusDownloadItem plusDownloadItem in m_PlusLoadContextData.DownloadItems.Values)
            {
                // Deleted and unknown items are dropped entirely and never reach the checker.
                if (plusDownloadItem.Action == PlusDownloadAction.Delete || plusDownloadItem.Action == PlusDownloadAction.Unknown)
                {
                    continue;
                }
                
                // The item id is cast to OnlineRid. The five user-defined tag-area ids each yield
                // an entry that carries only the action, and every other id is looked up as a
                // block.
                switch ((OnlineRid) plusDownloadItem.Id)
                {
                    case OnlineRid.UserDefBooleanTagsArea:
                    case OnlineRid.UserDefByteTagsArea:
                    case OnlineRid.UserDefWordTagsArea:
                    case OnlineRid.UserDefDWordTagsArea:
                    case OnlineRid.UserDefLWordTagsArea:
                        opcUaCheckTagAreasData.Add(new OpcUaCheckTagAreaData(plusDownloadItem.Action));
                        break;

                    default:
                        // An InstanceAssigned item is described from the online model, and any
                        // other item from the offline model.
                        IBlockDescription blockDescription = plusDownloadItem.CompareState == PlusDownloadCompareState.InstanceAssigned
                                                             ? m_PlusLoadContextData.OnlineModel.GetBlockDescription(plusDownloadItem.Id)
                                                             : m_PlusLoadContextData.OfflineModel.GetBlockDescription(plusDownloadItem.Id);
                        // Items without a description, and blocks that are not data blocks, are
                        // skipped and take no part in the check.
                        if (blockDescription != null && blockDescription.Type == BlockClass.DataBlock)
                        {
                            if (plusDownloadItem.Action == PlusDownloadAction.Add)
                            {
                                // Only added data blocks are resolved to their offline object.
                                // Instance DBs get the provider that also searches for server
                                // methods, and global DBs get the one that never reports a method.
                                var dataBlock = IecplUtilities.GetIECPLObject(m_PlusLoadContextData.GetOfflineItem(plusDownloadItem.Id)) as IPlusDataBlock;
                                if (dataBlock != null)
                                {
                                    if (dataBlock.IsIDB)
                                    {
                                        opcUaCheckDataBlocksData.Add(new OpcUaCheckDataBlockData(plusDownloadItem.Action,
                                                                                                 new OpcUaCheckDataBlockDataProviderInstanceDb(dataBlock)));
                                    }
                                    else
                                    {
                                        opcUaCheckDataBlocksData.Add(new OpcUaCheckDataBlockData(plusDownloadItem.Action,
                                                                                                 new OpcUaCheckDataBlockDataProviderGlobalDb(dataBlock)));
                                    }

                                    // This break leaves the switch, so a resolved block is not
                                    // added again by the fallback below.
                                    break;
                                }
                            }

                            // Reached by data blocks whose action is not Add and by added blocks
                            // whose offline object is not an IPlusDataBlock. For example, a
                            // Modified DB lands here, and its action alone later decides.
                            opcUaCheckDataBlocksData.Add(new OpcUaCheckDataBlockData(plusDownloadItem.Action, new OpcUaCheckDataBlockDataProviderDefault()));
                        }

                        break;
                }
            }

            return new OpcUaCheckData(opcUaCheckTagAreasData, opcUaCheckDataBlocksData);
        }
    }
}
