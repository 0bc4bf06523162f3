/*
 * Gives access to the blocks on an EPROM memory card in a card reader, as an OAM-based connection
 * of the classic PLC family. InitializeCardReader gets a drive from the card reader service only
 * when the slot reports one of three EPROM card types, and keeps it together with a flag.
 * IsBlockOnPlc, GetBlocksFromCardReader, GetOnlineSdb99 and GetSpecificBlockDirectory then work on
 * that drive's block directory, and CloseConnection hands the drive back and clears both. Block
 * lists come from GetBlockCollection, which refreshes a directory snapshot before filtering, so an
 * OAM error surfaces as an exception. Several other queries return null, false or a default, and
 * the ES online tree queries throw as not supported.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model.ProxesFactory;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands;
using OamConnectionBase = global::Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OamConnectionBase;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Cards
{
    internal class EpromS7DriveConnection : OamConnectionBase
    {
        private ICardReaderService CardReaderService { get; }
        /// <summary>
        /// The drive from the card reader service. It is null until InitializeCardReader gets one
        /// and null again after CloseConnection, and every block read below goes through it.
        /// </summary>
        private IEpromS7BlocksDrive m_EpromS7BlocksDrive;
        /// <summary>
        /// Set right after GetDrive has been called and cleared by CloseConnection. It keeps
        /// InitializeCardReader from taking a second drive and tells CloseConnection whether there
        /// is a drive to give back.
        /// </summary>
        private bool m_EpromDriveAlreadyGet;

        protected override string PlcFamilyString => "classic";

        public EpromS7DriveConnection(IConnection connection,
                                      Func<IProgrammableDevice> onlineDevice,
                                      Func<IUnspecificCpu> offlineCpu,
                                      ICardReaderService cardReaderService,
                                      IProxysFactory proxysFactory,
                                      IBlockFactory blockFactory,
                                      Func<ICoreObject, IFailsafeReleaseManagementService> releaseManagementService,
                                      Func<ICoreObject, IConnectionService> connectionService,
                                      IOnlineOperandFactory blockAccessHelper) :
            base(connection, onlineDevice, offlineCpu, proxysFactory, blockFactory, 
                 releaseManagementService, connectionService, blockAccessHelper)
        {
            CardReaderService = cardReaderService;
        }

        /// <summary>
        /// Nothing is opened here: the drive is fetched on demand by InitializeCardReader, for
        /// example through GetSpecificBlockDirectory.
        /// </summary>
        public override void OpenConnection()
        {
        }

        public override bool IsBlockOnPlc(BlockClass blockType, int blockNumber)
        {            
            // With no drive or no directory, no block can be on the card, so the answer is false
            // rather than an exception.
            if (m_EpromS7BlocksDrive == null || m_EpromS7BlocksDrive.Blocks == null)
            {
                return false;
            }
            // The block class is first mapped to its OAM block type, and only the RAM location of
            // the directory is checked.
            return m_EpromS7BlocksDrive.Blocks.IsPresent(OnlineUtilities.ConvertToOamBlockType(blockType), blockNumber, OamBlockLocation.Ram);
        }

        public override IEnumerable<IFOnlineBlock> GetBlocksFromCardReader
        {
            get
            {
                // With no drive the result is null, not an empty list.
                if (m_EpromS7BlocksDrive != null)
                {
                    List<IFOnlineBlock> onlineBlocks = new List<IFOnlineBlock>();
                    IBlockFilterCollection blockFilterCollection = m_EpromS7BlocksDrive.Blocks.CreateBlockFilterCollection();

                    // Four block types are requested: FX, FC, FB and DB. The snapshot refresh
                    // inside GetBlockCollection can throw S7OamConnectionException.
                    blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.FX));
                    blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.FC));
                    blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.FB));
                    blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.DB));

                    foreach (IOamBlock oamBlock in GetBlockCollection(blockFilterCollection))
                    {
                        // Each block is wrapped with a classic access proxy bound to the drive and
                        // the online operand factory.
                        FOnlineBlock fOnlineBlock = new FOnlineBlock(GetBlockAccessProxy(oamBlock));
                        onlineBlocks.Add(fOnlineBlock);
                    }
                    return onlineBlocks;
                }
                return null;
            }
        }

        /// <summary>
        /// A card drive never reports itself as a valid connection, whatever its state.
        /// </summary>
        public override bool IsValid()
        {
            return false;
        }

        public override IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch)
        {
            return null;
        }

        public override IEnumerable<IFOnlineBlock> GetBlocks(BlockClass blockType, AttributesFilter attributesFilter)
        {
            return null;
        }

        public override IEnumerable<IFOnlineBlock> GetBlock(BlockClass blockType, int blockNumber, AttributesFilter attributesFilter)
        {
            return null;
        }

        public override void CloseConnection()
        {
            // The flag, not the drive reference, decides whether a drive is closed. Both are reset
            // so that the next InitializeCardReader fetches a new drive.
            if (m_EpromDriveAlreadyGet)
            {
                CardReaderService.CloseDrive(m_EpromS7BlocksDrive);
                m_EpromDriveAlreadyGet = false;
                m_EpromS7BlocksDrive = null;
            }
        }

        public override TFOnlineBlock GetFOnlineBlock<TFOnlineBlock, TBlockHandle>(string blockHeaderName)
        {
            return default(TFOnlineBlock);
        }

        public override IFOnlineBlock GetOnlineSdb99()
        {
            if (m_EpromS7BlocksDrive == null)
            {
                return null;
            }

            // Every call reads a fresh snapshot and scans all SDBs in turn for number 99. The
            // proxy is built without an operand factory, unlike the one from GetBlockAccessProxy.
            IBlockFilterCollection blockFilterCollection = m_EpromS7BlocksDrive.Blocks.CreateBlockFilterCollection();
            blockFilterCollection.Add(blockFilterCollection.CreateFilter(OamBlockType.SDB));

            foreach (IOamBlock sdb in GetBlockCollection(blockFilterCollection))
            {
                if (sdb.Number == 99)
                {
                    return new FOnlineBlock(ProxysFactory.CreateFOnlineBlockAccessClassic(sdb, null, m_EpromS7BlocksDrive, null, OnlineDevice));
                }
            }
            // Null when the card holds no SDB with number 99.
            return null;
        }

        public override List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter)
        {
            return null;
        }

        public override void UpdateCardReaderData()
        {            
        }

        public override void InitializeCardReader(ICoreObject onlineControllerTarget)
        {
            // With no active card reader or no target, nothing is initialized and the call returns
            // quietly.
            if (CardReaderService.ActiveCardReader == null || onlineControllerTarget == null)
            {
                return;
            }
            
            ICardReaderSlotInfo info = CardReaderService.GetSlotInfo(onlineControllerTarget);
            // Only these three EPROM card types get a drive; for any other card type the fields
            // stay as they are.
            if ((info.MemoryCardType == OamMemoryCardType.MemoryCardMCUeprom) ||
                (info.MemoryCardType == OamMemoryCardType.MemoryCardMCCeprom) ||
                (info.MemoryCardType == OamMemoryCardType.MemoryCardEMCeprom)
                )
            {
                if (!m_EpromDriveAlreadyGet)
                {
                    // With the flag false, a drive is fetched when none is held or when the held
                    // drive's state is not AlreadyAttached.
                    if (m_EpromS7BlocksDrive == null || m_EpromS7BlocksDrive.State != OamState.AlreadyAttached)
                    {
                        m_EpromS7BlocksDrive = CardReaderService.GetDrive(onlineControllerTarget);
                        m_EpromDriveAlreadyGet = true;
                    }
                }
            }
        }

        public override IFOnlineBlock GetBlockFromEsOnlineTree(uint rid)
        {
            throw GetNotSupportedException();
        }

        public override IFOnlineObject GetObjectFromEsOnlineTree(uint rid)
        {
            throw GetNotSupportedException();
        }

        public override IFOnlineUdt GetUdtFromEsOnlineTree(uint rid)
        {
            throw GetNotSupportedException();
        }

        public override uint GetFccConfig()
        {
            throw GetNotSupportedException();
        }

       

        protected override IOamBlockDirectory GetSpecificBlockDirectory(ICoreObject onlineDevice)
        {
            // The drive is fetched first if needed, so the result is null whenever no EPROM card
            // yields a drive.
            InitializeCardReader(onlineDevice);
            return m_EpromS7BlocksDrive?.Blocks;
        }

        protected override IFOnlineAccessProxy GetBlockAccessProxy(IOamBlock oamBlock)
        {
            return ProxysFactory.CreateFOnlineBlockAccessClassic(oamBlock, null, m_EpromS7BlocksDrive, OnlineOperandFactory, OnlineDevice);
        }

        private IOamBlockCollection GetBlockCollection(IBlockFilterCollection blockFilterCollection)
        {
            // The directory snapshot is refreshed before each filter, and any nonzero result
            // becomes an S7OamConnectionException that carries the code.
            int result = m_EpromS7BlocksDrive.Blocks.SmartReadSnapshot();
            if (result != 0)
            {
                throw new S7OamConnectionException(result);
            }

            // The filtered blocks include cached attributes.
            return m_EpromS7BlocksDrive.Blocks.Filter(blockFilterCollection, OamFilterFlags.IncludeCachedAttributes);
        }
    }
}
