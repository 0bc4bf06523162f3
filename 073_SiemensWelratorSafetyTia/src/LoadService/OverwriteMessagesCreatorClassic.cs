/*
 * Builds definitions for fail-safe blocks that are already on the PLC and decides, per object,
 * whether its overwrite is selected. Download-all selects every entry, selective follows the
 * user's choice, and consistent compares code timestamp and CRC with the online block. Any other
 * download type leaves the entry unselected. Online blocks are read lazily once and reused for
 * every object, and temporary connections are closed after each lookup and again when the method
 * ends.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class OverwriteMessagesCreatorClassic : OverwriteMessagesCreatorBase, IOverwriteMessagesCreatorClassic, IMessagesCreatorBase
    {
        private IEnumerable<IFOnlineBlock> m_AllFOnlineBlocks;
        /// <summary>
        /// Fetches on first access and caches the result; a null result is fetched again on the
        /// next access because ?? re-evaluates it.
        /// </summary>
        private IEnumerable<IFOnlineBlock> AllFOnlineBlocks => m_AllFOnlineBlocks ?? (m_AllFOnlineBlocks = LoadServiceData.AllFOnlineBlocks);

        public OverwriteMessagesCreatorClassic(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc) : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }

        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            IList<DownloadBlockDefinition> list = new List<DownloadBlockDefinition>();
            IList<ICoreObject> objectsToLoadForConsistency = LoadServiceData.ObjectsToLoadForConsistency;
            try
            {
                IDownloadType downloadType = LoadServiceData.DownloadType;
                foreach (ICoreObject item in objectsToLoadForConsistency)
                {
                    // Objects that are not fail-safe blocks, and blocks that are missing on the
                    // PLC, are skipped before any definition is created.
                    if (!m_FObjectFactory.TryCreate<IFBlock>(item, out var result))
                    {
                        continue;
                    }
                    IFBlock fBlock = result;
                    if (!FailsafeOnlineService.IsBlockOnPlc(fBlock.BlockType, fBlock.BlockNumber))
                    {
                        continue;
                    }
                    DownloadBlockDefinition downloadBlockDefinition = m_DownloadServiceBlFactory.CreateDownloadBlockDefinition(item);
                    // Download-all takes priority, then selective; only the remaining types reach
                    // the online comparison below.
                    if (downloadType.DownloadAllBlocks)
                    {
                        downloadBlockDefinition.UserSelected = true;
                    }
                    else
                    {
                        if (downloadType.IsSelective)
                        {
                            downloadBlockDefinition.UserSelected = LoadServiceData.HasUserSelected(item);
                        }
                        else
                        {
                            try
                            {
                                // Code attributes are enough here because only the timestamp, CRC
                                // input and language are used afterwards.
                                IFOnlineBlock onlineBlockFromList = FailsafeOnlineService.GetOnlineBlockFromList(fBlock.BlockType, fBlock.BlockNumber, AttributesFilter.CodeAttributes, AllFOnlineBlocks);
                                CrcChecker crcChecker = m_DownloadServiceBlFactory.CreateCrcChecker();
                                if (downloadType.IsConsistenDownload)
                                {
                                    // No matching online block despite IsBlockOnPlc: the entry is
                                    // selected.
                                    if (onlineBlockFromList == null)
                                    {
                                        downloadBlockDefinition.UserSelected = true;
                                    }
                                    else
                                    {
                                        // Selected if either check differs. For example, equal
                                        // timestamps but a different CRC still selects the entry,
                                        // and the CRC is not checked when the timestamps already
                                        // differ.
                                        downloadBlockDefinition.UserSelected = !AreTimestampsEqual(fBlock, onlineBlockFromList) || !crcChecker.AreEqual(item, onlineBlockFromList);
                                        // Flags the overwrite when the online block's language is
                                        // Ndb.
                                        downloadBlockDefinition.OverwriteOfCpuCreatedDb = onlineBlockFromList.Language == ProgrammingLanguage.Ndb;
                                    }
                                }
                                else
                                {
                                    downloadBlockDefinition.UserSelected = false;
                                }
                            }
                            catch (FOnlineConnectionException)
                            {
                            }
                            finally
                            {
                                FailsafeOnlineService.CloseTemporaryConnections();
                            }
                        }
                    }
                    list.Add(downloadBlockDefinition);
                }
                return list;
            }
            finally
            {
                // The outer finally closes connections after the loop completes or when any step
                // throws.
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        private bool AreTimestampsEqual(IOfflineBlockBase offlineBlockBase, IFOnlineBlock onlineBlock)
        {
            return CompareTime(offlineBlockBase.TimeStamps.CodeModificationTime, onlineBlock.CodeModifiedTimeStamp);
        }

        /// <summary>
        /// Compares the fields from milliseconds up to year, so ticks below one millisecond and
        /// DateTimeKind are ignored. For example, 10:00:00.1230 and 10:00:00.1235 count as equal.
        /// </summary>
        private bool CompareTime(DateTime time1, DateTime time2)
        {
            if (time1.Millisecond != time2.Millisecond)
            {
                return false;
            }
            if (time1.Second != time2.Second)
            {
                return false;
            }
            if (time1.Minute != time2.Minute)
            {
                return false;
            }
            if (time1.Hour != time2.Hour)
            {
                return false;
            }
            if (time1.DayOfYear != time2.DayOfYear)
            {
                return false;
            }
            if (time1.Year != time2.Year)
            {
                return false;
            }
            return true;
        }
    }
}
