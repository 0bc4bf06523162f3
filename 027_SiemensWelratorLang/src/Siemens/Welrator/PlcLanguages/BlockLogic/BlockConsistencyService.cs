/*
 * Prepares, checks and completes block downloads and uploads between an offline controller target
 * and an online CPU or memory card. For download, ICheckBeforeDownload.Init stores the connection
 * and load data. CheckBeforeDownload compares offline blocks with the online block directory and
 * fills an S7DownloadDescription with instructions and preview messages. Check-box callbacks then
 * rewrite each instruction's LoadBehavior, PreTargetDownload sets link-in marks, and the
 * download-finished handler stamps download times. For upload, CheckBeforeUpload selects online
 * objects, Upload deletes old offline objects and transforms the online blocks, and
 * PostUploadAction adapts names, interfaces and idents. The download description, the load
 * connection and the upload pairs are the state these calls share.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainServices.PEService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload;
using Siemens.Welrator.Lang.ESSymbols;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Loader.AsomWriter.Browser;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.BlockLogic.Properties;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Platform.Implementation;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using PlcLibraryPartInformation = Siemens.Welrator.PlcLanguages.PLInternal.PlcLibraryPartInformation;
using GlobalContext = Siemens.Welrator.PlcLanguages.PLInternal.GlobalContext;
using OperationContext = Siemens.Welrator.PlcLanguages.PLInternal.OperationContext;
using VELVOTROLibraryServiceInternal = Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OfflineOnlineStatusObserver;
using Siemens.Welrator.Lang.Platform.Implementation.SoftwareTarget;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Symbols.Symbolic;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Each of the four load interfaces has its own Init that fills the shared fields. The other
    /// members of that interface read those fields and return early when Init has not set them. For
    /// example, the download checks return when m_LoadConnection is null, and the upload check
    /// returns when there is no load connection.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "LoadAllBlocks", Justification="m_StartWithSelectionDownload is substituting LoadAllBlocks")]
	internal class BlockConsistencyService : DlcBase, ICheckBeforeDownload, IPreDownload, IUpload, ICheckBeforeUpload
    {
	    #region Fields		
		internal const string FbServiceId = "FeedbackBlocklogic";
        /// <summary>
        /// Has the same value as FbServiceId; MessageServiceId is the id passed to every category
        /// line, sub category line and message this class creates.
        /// </summary>
        internal const string MessageServiceId = "FeedbackBlocklogic";
        /// <summary>
        /// Name passed to DlcManager.Load the first time the CardReaderService property is read.
        /// </summary>
        internal const string CardReaderServiceId = "Siemens.Automation.DomainServices.CardReaderService";

        /// <summary>
        /// How many blocks the running CPU can link in per step, as read by GetMaximumLinkIn. It is
        /// -1 when the CPU is not in Run or the record gives zero. CheckCategoryLine4CpuControl and
        /// CheckBeforeDownload compare instruction counts with it, and PreTargetDownload uses it as
        /// the modulus for link-in marks.
        /// </summary>
        private int m_MaximumLinkIn;
        /// <summary>
        /// Client condition ids returned by LoadConditionService.SetCondition. 0 means no condition
        /// was registered, which is why CheckBeforeDownload resets both ids and why
        /// CheckCategoryLine4CpuControl does nothing while the stop-module id is not positive.
        /// </summary>
        private int m_ClientConditionIdStopModules;
        private int m_ClientConditionIdReInit;

	    /// <summary>
	    /// Supplies both the display strategy and the feedback context used when upload results are
	    /// logged and when single-overwrite confirmations are shown.
	    /// </summary>
	    private IMessagePathFactory m_MessagePathFactory;

        /// <summary>
        /// Blocks treated as chosen by the user. Init fills it with the non-failsafe code and data
        /// blocks from ObjectsToLoad; for a consistent download, CheckBeforeDownload also adds
        /// every remaining block. Members get the _1 message variants and the Overwrite behavior,
        /// while others get the _2 variants and DoNotLoad.
        /// </summary>
        private ICoreObjectCollection m_SelectedObjectsToLoad;
        /// <summary>
        /// True when the command was started on a single load object or on a program blocks
        /// subfolder, and cleared again for a complete download. When set, message ids carry no
        /// _Consistent suffix, messages stay editable and delete instructions start as DoNotLoad.
        /// </summary>
        private bool m_StartWithSelectionDownload;
        /// <summary>
        /// Set only when the command argument AdditionalLoadInfo equals COMPLETE. Every online
        /// block then gets a delete instruction, and the stop-module condition is always requested.
        /// </summary>
        private bool m_DownloadAllBlocks;
        /// <summary>
        /// Created in CheckBeforeDownload for the online target or the card slot. AccessHeader is
        /// called on it with a block's class and number before that block is looked up in
        /// m_BlockDirectory. In CreateCompleteDeleteCategoryLine, a false result skips the block.
        /// </summary>
        private IOnlineClassicBlockAccess m_OnlineBlockAccess;

	    private ICommand m_LoadCommand;
        private ILoadMessageHeadline m_LoadMessageHeadLine;
        /// <summary>
        /// Category line returned or created by CreateDownloadCategoryline. Every sub category line
        /// for download, overwrite, delete, mixed and no-block messages is added under it, and
        /// CheckBeforeDownload walks its sub lines to find DBs that will be overwritten.
        /// </summary>
        private ILoadMessageCategoryLine m_LoadMessageCategoryLines4StandardProgramBlocks;
        private ILoadConnection m_LoadConnection;
        /// <summary>
        /// Instruction list that travels between the load steps through
        /// LoadData.BusinessLogicLoadInfo. Both Init methods take it from there, so the check phase
        /// and the pre-download phase work on the same object. Each change fires
        /// S7DownloadDescriptionModified, which re-runs CheckCategoryLine4CpuControl while the
        /// handler is subscribed.
        /// </summary>
        protected S7DownloadDescription m_S7DownloadDescription;
        /// <summary>
        /// Block directory of the opened memory card drive or of the SPS7 connection. It is not set
        /// in CheckBeforeDownload when no connection is available, and GetOnlineBlock returns null
        /// for a null directory.
        /// </summary>
        private IOamBlockDirectory m_BlockDirectory;
        private ILoadConditionService m_LoadConditionService;
        private ICardReaderService m_CardReaderService;
        /// <summary>
        /// Card drive opened by GetBlockList during an upload. The finally block of DoIUploadUpload
        /// closes it and sets it back to null, even when the transformation fails.
        /// </summary>
        private IEpromS7BlocksDrive m_UploadBlocksDrive;
	    
		#endregion

        #region Properties

        /// <summary>
        /// Resolved from the working context on every access; no instance is cached.
        /// </summary>
        private IFolderService IFolderService
        {
            get
            {
                return WorkingContext.GetCommonService<IFolderService>();
            }
        }

        /// <summary>
        /// Loaded with TryLoadDlc on every access. Init subscribes the download-finished handler to
        /// its DownloadFinished event, and the handler removes itself again through this property.
        /// </summary>
        private ILoadCommandExtension ILoadCommandExtension
        {
			get
			{
				return WorkingContext.TryLoadDlc<ILoadCommandExtension>("Siemens.Automation.DomainServices.LoadService.LoadCommands");
			}
		} 

	    /// <summary>
	    /// Set by each Init. ObjectsToLoad lists what the load service will transfer, and
	    /// BusinessLogicLoadInfo carries the download description or, for uploads, the objects to
	    /// delete from one step to the next.
	    /// </summary>
	    private ILoadData LoadData { get; set; }

		private ILoadCommonData LoadCommonData { get; set; }

		/// <summary>
		/// Display strategy used for the per-block success and failure logs written during upload.
		/// </summary>
		private DisplayStrategy LoadDisplayStrategy
		{
			get
			{
				return m_MessagePathFactory.DisplayStrategy;
			}
		}

		private ILoadConnection ILoadConnection
		{
			get
			{
				return m_LoadConnection;
			}
		}

		private ILoadMessageHeadline ILoadMessageHeadline
		{
			get
			{
				return m_LoadMessageHeadLine;
			}
		}

		private IFeedbackContext ILoadFeedbackContext
		{
			get
			{
				return m_MessagePathFactory.FeedbackContext;
			}
		}

		private ICommand ILoadCommand
		{
			get
			{
				return m_LoadCommand;
			}
		}
				
		/// <summary>
		/// Loaded through the DlcManager on first use and cached. If Load returns null, the field
		/// stays null and the next access tries again; an object of another type makes the cast
		/// throw InvalidCastException.
		/// </summary>
		private ICardReaderService CardReaderService
		{
			get
			{
				if(m_CardReaderService == null)
				{
					m_CardReaderService = (ICardReaderService)WorkingContext.DlcManager.Load(CardReaderServiceId);
				}
				return m_CardReaderService;
			}
		}

        /// <summary>
        /// Lazily loaded and cached the same way as CardReaderService; a null result is retried on
        /// the next access.
        /// </summary>
        private ILoadConditionService LoadConditionService
        {
            get
            {
                if (m_LoadConditionService == null)
                {
                    m_LoadConditionService = (ILoadConditionService)WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService");
                }
                return m_LoadConditionService;
            }
        }

        /// <summary>
        /// Resolved on every access. CheckForNeedCompile sets its DoMakeCompileBeforeDownload flag,
        /// and ICheckBeforeDownload.Dispose clears it.
        /// </summary>
        private IBlockCompileSupport CompileSupport
        {
            get
            {
                return WorkingContext.DlcResolver.Get<IBlockCompileSupport>();
            }
        }
        #endregion

        #region Download helper methods

        /// <summary>
        /// Reads two system state records from the CPU diagnostics. The first record must read with
        /// result 0 and hold at least 14 bytes; a nonzero byte 13 selects the extended layout of
        /// the second record. Example: an extended record with byte 24 = 0x01 and byte 25 = 0x2C
        /// gives 300. If a read fails or a record is too short, the default of 1 is kept.
        /// </summary>
        private static int GetMaximumLinkIn(IOamDiagnostics diagnostics)
        {
            int maximumLinkIn = 1;
            bool extendedRecord = false;

            // Only a read result of exactly 0 counts as success for this first record, while the
            // second read below is rejected only on a negative result.
            IOamSystemStateRecord stateRecord = diagnostics.SystemState.CreateRecord(0x132, 2);
            if (stateRecord.Read() == 0 && stateRecord.Record != null && stateRecord.Record.Length >= 14)
            {
                if (stateRecord.Record[13] > 0)
                {
                    extendedRecord = true;
                }

                stateRecord = diagnostics.SystemState.CreateRecord(0x131, 4);
                if (stateRecord.Read() < 0 || stateRecord.Record == null)
                {
                    return maximumLinkIn;
                }

                if (extendedRecord)
                {
                    if (stateRecord.Record.Length >= 26)
                    {
                        // Extended layout: bytes 24 and 25 form a 16-bit value with the high byte
                        // first. The short layout uses the single byte 20 and needs at least 21
                        // bytes.
                        maximumLinkIn = stateRecord.Record[24] << 8;
                        maximumLinkIn |= stateRecord.Record[25];
                    }
                }
                else if (stateRecord.Record.Length >= 21)
                {
                    maximumLinkIn = stateRecord.Record[20];
                }
            }

            // A value of zero read from the record becomes -1. Because any instruction count, even
            // 0, is greater than -1, later comparisons with this limit always ask for the
            // stop-module condition.
            if (maximumLinkIn <= 0)
            {
                return -1;
            }
            return maximumLinkIn;
        }

        /// <summary>
        /// Returns 0 only when both times agree on year, day of year, hour, minute, second and
        /// millisecond, and 1 otherwise. It never returns a negative value, so it tests equality
        /// but not order. Parts below one millisecond and the DateTimeKind are ignored. Example:
        /// 10:00:00.1234 and 10:00:00.1239 both have millisecond 123 and compare as equal.
        /// </summary>
        private static int CompareTime(DateTime time1, DateTime time2)
        {
            if (time1.Millisecond != time2.Millisecond ||
                time1.Second != time2.Second ||
                time1.Minute != time2.Minute ||
                time1.Hour != time2.Hour ||
                time1.DayOfYear != time2.DayOfYear ||
                time1.Year != time2.Year)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Runs when the load service reports a finished load type. For SDB on a memory card, it
        /// refreshes the card's system data folder. Any type other than S7BLOCK returns at once and
        /// stays subscribed. For blocks, it stamps the download time, raises the downloaded event,
        /// refreshes dependent online objects and finally removes both of its own subscriptions;
        /// ICheckBeforeDownload.Init adds them again.
        /// </summary>
        private void ILoadCommandExtension_DownloadFinished(object sender, DownloadEventArgs args)
        {
            if (args.LoadType == "SDB" && ILoadConnection != null && ILoadConnection.CardReaderSlot != null)
            {
                IOnlineObjectBrowser objectBrowser = GetOnlineObjectBrowser(ILoadConnection.CardReaderSlot);
                if (objectBrowser != null)
                {
                    objectBrowser.GetSystemDataFolder((IBrowsable)ILoadConnection.CardReaderSlot);
                }
            }

            if (args.LoadType != "S7BLOCK")
            {
                return;
            }

            // The online target is preferred over the card slot. When neither exists, both
            // services stay null and everything up to the unsubscription at the end is skipped.
            IOnlineBlockService onlineBlockService = null;
            IOnlineObjectProvider onlineObjectProvider = null;
            if (ILoadConnection.OnlineTarget != null)
            {
                onlineBlockService = GetOnlineBlockService(ILoadConnection.OnlineTarget);
                onlineObjectProvider = GetOnlineObjectProvider(ILoadConnection.OnlineTarget);
            }
            else if (ILoadConnection.CardReaderSlot != null)
            {
                onlineBlockService = GetOnlineBlockService(ILoadConnection.CardReaderSlot);
                onlineObjectProvider = GetOnlineObjectProvider(ILoadConnection.CardReaderSlot);
            }

            if (onlineBlockService != null)
            {
                // One timestamp is taken for the whole batch, so every block written in this run
                // gets the same LastDownload value and history entry.
                DateTime downloadTime = DateTimeExtensions.EnhancedUtcNow;
                if (args.DownloadStatus == DownloadStatus.Successful)
                {
                    foreach (S7DownloadInstruction instruction in m_S7DownloadDescription.InstructionList)
                    {
                        // Only instructions that actually wrote a block (DeleteAndLoad or
                        // Overwrite) get a timestamp; Delete and DoNotLoad entries are passed
                        // over.
                        if (instruction.LoadBehavior != S7DownloadInstructionLoadBehaviorType.DeleteAndLoad &&
                            instruction.LoadBehavior != S7DownloadInstructionLoadBehaviorType.Overwrite)
                        {
                            continue;
                        }
                        ICoreObject loadedObject = instruction.S7ObjectToLoad;
                        if (loadedObject == null)
                        {
                            continue;
                        }
                        IBlock loadedBlock = loadedObject.GetBusinessLogicBlock_Internal() as IBlock;
                        if (loadedBlock != null)
                        {
                            ((IIECPLObject)loadedBlock).TimeStamps.LastDownload = downloadTime;
                            DownloadHistory.AddTimeStampToDownloadHistory((IIECPLObject)loadedBlock, downloadTime);
                        }
                    }
                }

                // The downloaded event is raised for every non-deleted block in ObjectsToLoad,
                // whether or not its instruction loaded it and even when the download was not
                // successful.
                foreach (ICoreObject objectToLoad in LoadData.ObjectsToLoad)
                {
                    if (objectToLoad.IsDeleted)
                    {
                        // A deleted block is skipped as long as the offline target still exists.
                        // Only when the target itself is deleted does the handler drop the
                        // connection and end the loop.
                        if (ILoadConnection == null || !ILoadConnection.OfflineTarget.IsDeleted)
                        {
                            continue;
                        }
                        // The whole offline target is gone, nothing more to do
                        m_LoadConnection = null;
                        ILoadCommandExtension.DownloadFinished -= ILoadCommandExtension_DownloadFinished;
                        return;
                    }
                    IBlock block = objectToLoad.GetBusinessLogicBlock_Internal() as IBlock;
                    if (block != null)
                    {
                        ((IBlockInternal)block).FireBlockDownloadedEvent();
                    }
                }

                // Dependent online objects are refreshed unless the download never started. A card
                // slot is updated directly, and a lifelist node only when the reconnect did not
                // fail. Otherwise the update runs asynchronously, provided the offline target is
                // in online state.
                if (ILoadConnection != null && args.DownloadStatus != DownloadStatus.NotStarted)
                {
                    if (ILoadConnection.CardReaderSlot != null)
                    {
                        onlineObjectProvider.UpdateDependantOnlineObjects(ILoadConnection.CardReaderSlot);
                    }
                    else if (ILoadConnection.LifelistNode != null && ILoadConnection.OnlineTarget != null)
                    {
                        if (ILoadConnection.ReConnectInfo != ReConnectStatus.Failed)
                        {
                            onlineObjectProvider.UpdateDependantOnlineObjects(ILoadConnection.OnlineTarget);
                        }
                    }
                    else if (onlineBlockService.IsInOnlineState(ILoadConnection.OfflineTarget))
                    {
                        onlineObjectProvider.BeginUpdateDependantOnlineObjects(ILoadConnection.OnlineTarget, null, null);
                    }
                }
            }

            // After this, the instance no longer reacts to description changes or finished
            // downloads until ICheckBeforeDownload.Init subscribes again.
            m_S7DownloadDescription.S7DownloadDescriptionModified -= MyS7DownloadDescriptionModifiedHandler;
            ILoadCommandExtension.DownloadFinished -= ILoadCommandExtension_DownloadFinished;
        }

        /// <summary>
        /// Builds the sub category lines and messages under the standard program blocks category
        /// and fills m_S7DownloadDescription. Each eligible block gets one instruction; download
        /// messages are placed before overwrite messages, followed by delete messages for blocks
        /// that exist only online. Returns the number of download and overwrite messages created,
        /// which CheckBeforeDownload compares with m_MaximumLinkIn to decide on the stop-module
        /// condition.
        /// </summary>
        private int CreateLoadPreviewMessagesAndInstructions(ICoreObjectCollection blocksToLoad, ISPS7Connection connection, bool memoryCardWillBeFormatted)
        {
            ILoadMessageCategoryLine subCategoryLineOverwriteBlocks = null;
            ILoadMessageCategoryLine subCategoryLineDownloadBlocks = null;
            ILoadMessageCategoryLine subCategoryLineDeleteBlocks = null;
            IList<S7DownloadInstruction> loadInstructions = new List<S7DownloadInstruction>();
            int messageCount = 0;
            // Starts at noCPUDBs; CreateOneLoadInstruction switches it to mixedBlocks as soon as a
            // CPU DB is met.
            ListStatus listStatus = ListStatus.noCPUDBs;

            if (connection != null)
            {
                // Called once before the per-block lookups that CreateOneLoadInstruction runs
                // against connection.Blocks.
                connection.Blocks.SmartReadSnapshot();
            }

            foreach (ICoreObject blockToLoad in blocksToLoad)
            {
                ICoreAttributes coreAttributes = blockToLoad.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                // The subtype is lowered with the invariant culture, so SFC and SFB blocks are
                // skipped whatever their letter case. Objects without core attributes or not of
                // load object type are skipped as well.
                if (coreAttributes == null ||
                    coreAttributes.Subtype.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "sfc" ||
                    coreAttributes.Subtype.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "sfb" ||
                    !blockToLoad.IsTypeOf(typeof(LoadObjectData)))
                {
                    continue;
                }

                ILoadObject loadObject = (ILoadObject)blockToLoad.GetAttributeSet(typeof(ILoadObject), false);
                string loadType = loadObject.LoadType;
                // Only objects whose load type equals the load type of the current load step get
                // an instruction; a null load type never matches.
                if (loadType == null || loadType != LoadData.LoadType)
                {
                    continue;
                }

                IFailSafe failSafe = blockToLoad.GetAttributeSet(typeof(IFailSafe)) as IFailSafe;
                // Failsafe blocks get neither an instruction nor a message here.
                if (failSafe != null && failSafe.IsFailSafe)
                {
                    continue;
                }

                // A null result means the object is not a block, is a CPU DB, or is identical to
                // the online copy and not offered; such blocks get no message.
                S7DownloadInstruction loadInstruction = CreateOneLoadInstruction(blockToLoad, connection, memoryCardWillBeFormatted, ref listStatus);
                if (loadInstruction != null)
                {
                    loadInstructions.Add(loadInstruction);
                }
            }

            // Any CPU DB in the set adds a warning line telling that a mixed download is involved.
            if (listStatus == ListStatus.mixedBlocks || listStatus == ListStatus.onlyCPUDBs)
            {
                ILoadMessageCategoryLine mixedDownloadLine = m_LoadMessageCategoryLines4StandardProgramBlocks.AddSubCategoryLine(MessageServiceId, "SubCategoryMixedDownload");
                mixedDownloadLine.ReadyForLoad = LoadMessageStatus.Warning;
            }

            // This first pass creates the download sub line only when a DeleteAndLoad instruction
            // exists, and places it ahead of the overwrite line. CreateOneDownloadMessage adds
            // DeleteAndLoad messages to it without a null check, so this pass must run before the
            // message loop.
            foreach (S7DownloadInstruction loadInstruction in loadInstructions)
            {
                if (loadInstruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.DeleteAndLoad && subCategoryLineDownloadBlocks == null)
                {
                    subCategoryLineDownloadBlocks = m_LoadMessageCategoryLines4StandardProgramBlocks.AddSubCategoryLine(MessageServiceId, "SubCategoryDownloadBlocks");
                }
            }

            foreach (S7DownloadInstruction loadInstruction in loadInstructions)
            {
                ILoadMessage loadMessage = null;
                // The overwrite line is created lazily for the first Overwrite instruction.
                // CreateOneDownloadMessage can also create it for uncompiled or DoNotLoad blocks,
                // which is why it is passed by reference.
                if (loadInstruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.Overwrite && subCategoryLineOverwriteBlocks == null)
                {
                    subCategoryLineOverwriteBlocks = m_LoadMessageCategoryLines4StandardProgramBlocks.AddSubCategoryLine(MessageServiceId, "SubCategoryOverwriteBlocks");
                }

                // Counts only messages that were actually added; CPU DBs outside DeleteAndLoad and
                // non-block objects return false and are not counted.
                if (CreateOneDownloadMessage(loadInstruction.S7ObjectToLoad, loadInstruction, ref loadMessage, ref subCategoryLineOverwriteBlocks, ref subCategoryLineDownloadBlocks))
                {
                    messageCount++;
                }

                // A single block to overwrite gets a confirmation of its own
                if (loadMessage != null && !loadMessage.MessageId.StartsWith("ID_DOWNLOAD") &&
                    loadInstructions.Count == 1 &&
                    loadInstruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.Overwrite)
                {
                    // The second parameter is the block type name followed directly by its number,
                    // so type FB and number 12 give FB12.
                    IGeneralBlockSourceData sourceData = loadInstruction.S7ObjectToLoad.GetAttributeSet<IGeneralBlockSourceData>();
                    string[] messageParameters = new string[2];
                    messageParameters[0] = loadInstruction.S7ObjectToLoad.GetName();
                    messageParameters[1] = sourceData.BlockType.ToString() + sourceData.Number.ToString();

                    MessageCellParameters cellParameters = new MessageCellParameters(null, "XXXXXXX", false, messageParameters);
                    loadMessage.FeedbackMessageCell = m_MessagePathFactory.FeedbackContext.Log(MessageServiceId, "BL_BLOCKOVERWRITE_SINGLE", DisplayStrategy.ShowInDialog, cellParameters);
                }

                // Without an SPS7 connection, an Overwrite is changed to DeleteAndLoad after its
                // message was created. The message wording stays the overwrite one while the
                // instruction deletes and reloads.
                if (connection == null && loadInstruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.Overwrite)
                {
                    loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DeleteAndLoad;
                }
            }

            bool deleteMessagesCreated = false;
            // For onlyCPUDBs no delete messages are created; in all other states the online-only
            // blocks are collected for deletion.
            if (listStatus != ListStatus.onlyCPUDBs)
            {
                deleteMessagesCreated = CreateCompleteDeleteCategoryLine(blocksToLoad, ref subCategoryLineDeleteBlocks, memoryCardWillBeFormatted);
            }

            // The no-blocks line appears only when neither a delete message nor a download or
            // overwrite message was produced.
            if (!deleteMessagesCreated && messageCount == 0)
            {
                m_LoadMessageCategoryLines4StandardProgramBlocks.AddSubCategoryLine(MessageServiceId, "SubCategoryNoBlocks");
            }

            // A selection download expands all existing sub lines so the individual choices are
            // visible at once.
            if (m_StartWithSelectionDownload)
            {
                if (subCategoryLineOverwriteBlocks != null)
                {
                    subCategoryLineOverwriteBlocks.Expanded = true;
                }
                if (subCategoryLineDownloadBlocks != null)
                {
                    subCategoryLineDownloadBlocks.Expanded = true;
                }
                if (subCategoryLineDeleteBlocks != null)
                {
                    subCategoryLineDeleteBlocks.Expanded = true;
                }
            }

            return messageCount;
        }

        /// <summary>
        /// Reuses the category line already registered under messageId, or adds it with
        /// EvaluateCategoryLine4StandardProgramBlocks as evaluator and collapsed. Unless a complete
        /// download is requested, combo item 1 (selection) is preselected and expanded for a
        /// selection download, and item 0 (consistent) otherwise. The method returns true in every
        /// case.
        /// </summary>
        private bool CreateDownloadCategoryline(string messageId)
        {
            m_LoadMessageCategoryLines4StandardProgramBlocks = ILoadMessageHeadline[messageId];
            if (m_LoadMessageCategoryLines4StandardProgramBlocks == null)
            {
                m_LoadMessageCategoryLines4StandardProgramBlocks = ILoadMessageHeadline.AddCategoryLine("myStandardProgramBlocksCategory", MessageServiceId, messageId, EvaluateCategoryLine4StandardProgramBlocks);
                m_LoadMessageCategoryLines4StandardProgramBlocks.Expanded = false;
            }

            if (!m_DownloadAllBlocks)
            {
                if (m_StartWithSelectionDownload)
                {
                    m_LoadMessageCategoryLines4StandardProgramBlocks.SelectComboBoxItem(1, false);
                    m_LoadMessageCategoryLines4StandardProgramBlocks.Expanded = true;
                }
                else
                {
                    m_LoadMessageCategoryLines4StandardProgramBlocks.SelectComboBoxItem(0, false);
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a delete instruction and a delete message for online DBs, FBs, FCs and OBs.
        /// Normally these are blocks missing offline; in a complete download every online block
        /// qualifies. Skipped are blocks whose header cannot be accessed, sequence FBs, certain CPU
        /// DBs, CFCPlus family blocks and failsafe blocks. Returns whether any message was added.
        /// It returns false at once when the card will be formatted or the directory gives no block
        /// list.
        /// </summary>
        private bool CreateCompleteDeleteCategoryLine(ICoreObjectCollection blocksToLoad, ref ILoadMessageCategoryLine subCategoryLineDeleteBlocks, bool memoryCardWillBeFormatted)
        {
            bool messagesCreated = false;
            string messageSuffix = m_StartWithSelectionDownload ? "" : "_Consistent";

            // The as-cast yields null when the classifier cannot be loaded or has another type;
            // the failsafe check below is then skipped.
            IClassifier failsafeClassifier = WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService") as IClassifier;

            if (memoryCardWillBeFormatted)
            {
                return messagesCreated;
            }

            // Keys of the offline blocks, built with the same type and number packing used below,
            // so one lookup per online block is enough.
            HashSet<long> blocksToLoadKeys = CreateLoadObjectsHashSet(blocksToLoad);
            IOamBlockCollection onlineBlockList = m_BlockDirectory.Filter(null, OamFilterFlags.BlocksOnly);
            if (onlineBlockList == null)
            {
                return messagesCreated;
            }

            foreach (IOamBlock block in onlineBlockList)
            {
                if (block.Type != OamBlockType.DB && block.Type != OamBlockType.FB &&
                    block.Type != OamBlockType.FC && block.Type != OamBlockType.OB)
                {
                    continue;
                }

                // Block type in the upper 32 bits, block number in the lower. Example: type 3 with
                // number 10 gives 3 × 4294967296 + 10 = 12884901898.
                long blockKey = (int)block.Type;
                blockKey <<= 32;
                blockKey += block.Number;
                // A block that also exists offline is not deleted, except in a complete download,
                // where every online block gets a delete instruction ahead of the reload.
                if (blocksToLoadKeys.Contains(blockKey) && !m_DownloadAllBlocks)
                {
                    continue;
                }

                if (!m_OnlineBlockAccess.AccessHeader(block.Type.ToBlockClass(), block.Number))
                {
                    continue;
                }

                // When the header lookup finds no single block, none of the filters below apply
                // and the block still gets a delete instruction.
                IOamBlock onlineBlock = GetOnlineBlock(m_BlockDirectory, block.Type.ToBlockClass(), block.Number);
                if (onlineBlock != null)
                {
                    if (onlineBlock.Type == OamBlockType.FB &&
                        ((IOnlineBlockHeader)onlineBlock.ExtHeader).Language == OamBlockLanguage.Sequence)
                    {
                        continue;
                    }
                    // A CPU DB is deleted only in a complete download and only when its producer
                    // is not the NUMERIK\0 value; the compared header strings include the trailing
                    // NUL character.
                    if (onlineBlock.Type == OamBlockType.DB &&
                        ((IOnlineBlockHeader)onlineBlock.ExtHeader).Language == OamBlockLanguage.CPU_DB &&
                        (onlineBlock.ExtHeader.Producer == "NUMERIK\0" || !m_DownloadAllBlocks))
                    {
                        continue;
                    }
                    if (onlineBlock.ExtHeader != null && onlineBlock.ExtHeader.Family == "CFCPlus\0")
                    {
                        continue;
                    }
                    if (failsafeClassifier != null && failsafeClassifier.IsInDomain(onlineBlock) == ClassifierResult.InDomain)
                    {
                        continue;
                    }
                }

                if (subCategoryLineDeleteBlocks == null)
                {
                    subCategoryLineDeleteBlocks = m_LoadMessageCategoryLines4StandardProgramBlocks.AddSubCategoryLine(MessageServiceId, "SubCategoryDeleteBlocks");
                }

                // Delete instructions are inserted with index 0, ahead of the load instructions
                // created earlier in the list.
                S7DownloadInstruction deleteInstruction = m_S7DownloadDescription.InsertDeleteInstruction(0, block.Type, block.Number);
                // In a selection download, a delete starts unticked as DoNotLoad until the user
                // checks it. In a consistent download, it is fixed to Delete.
                deleteInstruction.LoadBehavior = m_StartWithSelectionDownload
                    ? S7DownloadInstructionLoadBehaviorType.DoNotLoad
                    : S7DownloadInstructionLoadBehaviorType.Delete;

                string[] messageParameters = new string[] { block.Type.ToString() + block.Number.ToString() };
                // EvaluateDeleteOnlineCheckBox is registered as the evaluator, and PrivateObject
                // below links the message to its instruction so the evaluator can change it.
                ILoadMessage deleteMessage = subCategoryLineDeleteBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "ID_DELETE_ONLINE" + messageSuffix, messageParameters, EvaluateDeleteOnlineCheckBox);
                deleteMessage.PrivateObject = deleteInstruction;
                // The initial input value and status follow the behavior: unticked, editable and a
                // warning for DoNotLoad; ticked, read only and OK for Delete.
                if (deleteInstruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.DoNotLoad)
                {
                    deleteMessage.InputValue = "False";
                    deleteMessage.ReadOnly = false;
                    deleteMessage.ReadyForLoad = LoadMessageStatus.Warning;
                }
                else
                {
                    deleteMessage.ReadOnly = true;
                    deleteMessage.InputValue = "True";
                    deleteMessage.ReadyForLoad = LoadMessageStatus.OK;
                }

                messagesCreated = true;
                // Fired once per delete instruction, so the stop-module condition is re-evaluated
                // after each one.
                m_S7DownloadDescription.FireS7DownloadDescriptionModifiedEvent();
            }

            return messagesCreated;
        }

        /// <summary>
        /// Returns how many blocks of the given type and number the connection's block list holds.
        /// Without a connection it returns 0, and when a filter or the filtered result cannot be
        /// created it returns -1. Callers therefore test &lt;= 0 to mean that the block does not
        /// exist online.
        /// </summary>
        private int IsBlockInMasterBlocksList(ISPS7Connection connection, OamBlockType type, int blockNumber)
        {
            if (connection == null)
            {
                return 0;
            }

            IBlockFilterCollection filterCollection = connection.Blocks.CreateBlockFilterCollection();
            if (filterCollection == null)
            {
                return -1;
            }

            IBlockFilter filter = filterCollection.CreateFilter(type, blockNumber, blockNumber);
            if (filter == null)
            {
                return -1;
            }
            filterCollection.Add(filter);

            IOamBlockCollection foundBlocks = connection.Blocks.Filter(filterCollection, OamFilterFlags.BlocksOnly);
            if (foundBlocks == null)
            {
                return -1;
            }
            return foundBlocks.Count;
        }

        /// <summary>
        /// Decides the load behavior of one offline block and records it in
        /// m_S7DownloadDescription, keeping the position of an earlier instruction for the same
        /// block. Returns null for non-blocks, for CPU DBs (marking listStatus as mixed) and for
        /// blocks whose timestamps equal the online or card version. The exception is a selected DB
        /// in a selection download, which stays as a DoNotLoad offer. Otherwise it starts from
        /// Overwrite and switches to DeleteAndLoad or DoNotLoad as traced below.
        /// </summary>
        private S7DownloadInstruction CreateOneLoadInstruction(ICoreObject oneSwLoadObject, ISPS7Connection connection, bool memoryCardWillBeFormatted, ref ListStatus listStatus)
        {
            // Only a template: the instruction that is returned and stored is created by
            // InsertLoadInstruction or AddLoadInstruction at the end, using this template's
            // LoadBehavior.
            S7DownloadInstruction loadInstruction = new S7DownloadInstruction(oneSwLoadObject, S7DownloadInstructionLoadBehaviorType.Overwrite, false, new List<S7DownloadInstruction>());

            if (!oneSwLoadObject.IsCodeBlockData() && !oneSwLoadObject.IsDataBlockData())
            {
                return null;
            }

            IGeneralBlockSourceData sourceData = oneSwLoadObject.GetAttributeSet<IGeneralBlockSourceData>();
            if (sourceData.BlockLanguage == ProgrammingLanguage.CPU_DB)
            {
                listStatus = ListStatus.mixedBlocks;
                return null;
            }

            // In a complete download, a block missing online gets DeleteAndLoad and an existing
            // one stays Overwrite without any timestamp comparison. Without a connection the count
            // is 0, so every block gets DeleteAndLoad.
            if (m_DownloadAllBlocks)
            {
                if (IsBlockInMasterBlocksList(connection, sourceData.BlockType.ToOamBlockType(), sourceData.Number) <= 0)
                {
                    loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DeleteAndLoad;
                }
            }
            else if (connection != null)
            {
                if (IsBlockInMasterBlocksList(connection, sourceData.BlockType.ToOamBlockType(), sourceData.Number) <= 0)
                {
                    loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DeleteAndLoad;
                }
                else
                {
                    m_OnlineBlockAccess.AccessHeader(sourceData.BlockType.ToBlockClass(), sourceData.Number);
                    IOamBlock onlineBlock = GetOnlineBlock(m_BlockDirectory, sourceData.BlockType.ToBlockClass(), sourceData.Number);
                    if (onlineBlock != null && onlineBlock.Header != null)
                    {
                        ITimestampData offlineTimestamps = oneSwLoadObject.GetAttributeSet(typeof(ITimestampData)) as ITimestampData;
                        // The header timestamps are converted with MMSToDateTime and compared with
                        // the offline ones through CompareTime. A block counts as identical only
                        // when both the code and the interface times match.
                        DateTime onlineCodeModified = IecplTimestampUtilities.MMSToDateTime(onlineBlock.Header.Timestamp1, false);
                        DateTime onlineInterfaceModified = IecplTimestampUtilities.MMSToDateTime(onlineBlock.Header.Timestamp2, false);
                        // With no offline timestamps there is nothing to compare, so the block is
                        // offered as DoNotLoad instead of being overwritten.
                        if (offlineTimestamps == null)
                        {
                            loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                        }
                        else if (CompareTime(onlineInterfaceModified, offlineTimestamps.InterfaceModified) == 0 &&
                                 CompareTime(onlineCodeModified, offlineTimestamps.CodeModified) == 0)
                        {
                            // Identical blocks are only offered for selected data blocks
                            if (!m_StartWithSelectionDownload)
                            {
                                return null;
                            }
                            if (!oneSwLoadObject.GetObjectType().IsTypeOf(DataBlockData.FullName) ||
                                !m_SelectedObjectsToLoad.Contains(oneSwLoadObject))
                            {
                                return null;
                            }
                            loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                        }
                    }
                }
            }
            else if (!memoryCardWillBeFormatted)
            {
                // Memory card path: the block is looked up on the card slot. A missing card block
                // gives DeleteAndLoad; missing timestamps give DoNotLoad; identical timestamps
                // follow the same selected-DB rule as the online path.
                IOnlineBlockService onlineBlockService = GetOnlineBlockService(ILoadConnection.CardReaderSlot);
                ICoreObject cardBlock = onlineBlockService.GetBlockObject(ILoadConnection.CardReaderSlot, sourceData.BlockType.ToBlockClass(), sourceData.Number);
                if (cardBlock == null)
                {
                    loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DeleteAndLoad;
                }
                else
                {
                    ITimestampData offlineTimestamps = oneSwLoadObject.GetAttributeSet(typeof(ITimestampData)) as ITimestampData;
                    ITimestampData cardTimestamps = cardBlock.GetAttributeSet(typeof(ITimestampData)) as ITimestampData;
                    if (cardTimestamps == null || offlineTimestamps == null)
                    {
                        loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                    }
                    else if (CompareTime(cardTimestamps.InterfaceModified, offlineTimestamps.InterfaceModified) == 0 &&
                             CompareTime(cardTimestamps.CodeModified, offlineTimestamps.CodeModified) == 0)
                    {
                        if (!m_StartWithSelectionDownload)
                        {
                            return null;
                        }
                        if (!oneSwLoadObject.GetObjectType().IsTypeOf(DataBlockData.FullName) ||
                            !m_SelectedObjectsToLoad.Contains(oneSwLoadObject))
                        {
                            return null;
                        }
                        loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                    }
                }
            }
            else
            {
                // When the card will be formatted, every block is loaded as DeleteAndLoad.
                loadInstruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DeleteAndLoad;
            }

            // Replace an existing instruction for the same block, otherwise append a new one
            bool addInstruction = true;
            // A matching entry is removed and the new instruction is inserted at the same index,
            // so the block keeps its position in the list. When nothing matches, the instruction
            // is appended.
            for (int index = 0; index < m_S7DownloadDescription.InstructionList.Count; index++)
            {
                if (loadInstruction.BlockType == m_S7DownloadDescription.InstructionList[index].BlockType &&
                    loadInstruction.BlockNumber == m_S7DownloadDescription.InstructionList[index].BlockNumber)
                {
                    m_S7DownloadDescription.RemoveAt(index);
                    loadInstruction = m_S7DownloadDescription.InsertLoadInstruction(index, oneSwLoadObject, loadInstruction.LoadBehavior, false);
                    addInstruction = false;
                }
            }
            if (addInstruction)
            {
                loadInstruction = m_S7DownloadDescription.AddLoadInstruction(oneSwLoadObject, loadInstruction.LoadBehavior, false);
            }

            // Fired once per block, so CheckCategoryLine4CpuControl re-counts the loading
            // instructions each time.
            m_S7DownloadDescription.FireS7DownloadDescriptionModifiedEvent();
            return loadInstruction;
        }

        /// <summary>
        /// Sets the initial tick, status and read-only state of a message from its id and its
        /// instruction's behavior. For a loading instruction, the _2 ids start unticked with a
        /// warning and BL_OVERWRITE_ERROR starts ticked with an error. A compile error is a ticked
        /// error in consistent mode and an unticked warning in selection mode; every other id is
        /// ticked and OK. Outside selection mode the message becomes read only.
        /// </summary>
        private void InitLoadMessageCheckBox(ILoadMessage loadMessage)
        {
            S7DownloadInstruction instruction = loadMessage.PrivateObject as S7DownloadInstruction;
            if (instruction == null)
            {
                return;
            }

            if (instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.Overwrite ||
                instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.DeleteAndLoad)
            {
                if (!m_StartWithSelectionDownload)
                {
                    loadMessage.ReadOnly = true;
                }

                if (loadMessage.MessageId == "ID_DOWNLOAD_2" || loadMessage.MessageId == "ID_OVERWRITE_2" || loadMessage.MessageId == "ID_REINIT_DB_2")
                {
                    loadMessage.InputValue = "False";
                    loadMessage.ReadyForLoad = LoadMessageStatus.Warning;
                }
                else if (loadMessage.MessageId == "BL_OVERWRITE_ERROR")
                {
                    loadMessage.InputValue = "True";
                    loadMessage.ReadyForLoad = LoadMessageStatus.Error;
                }
                else if (loadMessage.MessageId == "ID_COMPILE_ERROR_1")
                {
                    if (!m_StartWithSelectionDownload)
                    {
                        loadMessage.InputValue = "True";
                        loadMessage.ReadyForLoad = LoadMessageStatus.Error;
                    }
                    else
                    {
                        loadMessage.InputValue = "False";
                        loadMessage.ReadyForLoad = LoadMessageStatus.Warning;
                    }
                }
                else
                {
                    loadMessage.InputValue = "True";
                    loadMessage.ReadyForLoad = LoadMessageStatus.OK;
                }
                return;
            }

            if (instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.DoNotLoad)
            {
                if (loadMessage.MessageId == "ID_COMPILE_ERROR_1" &&
                    (!m_StartWithSelectionDownload || m_SelectedObjectsToLoad.Contains(instruction.S7ObjectToLoad)))
                {
                    loadMessage.InputValue = "True";
                    loadMessage.ReadyForLoad = LoadMessageStatus.Error;
                }
                else
                {
                    loadMessage.InputValue = "False";
                    loadMessage.ReadyForLoad = LoadMessageStatus.Warning;
                }

                if (!m_StartWithSelectionDownload)
                {
                    loadMessage.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Chooses the message id for one instruction, adds the message to the download or
        /// overwrite sub line, may change the instruction's LoadBehavior, then links the message to
        /// the instruction and initializes its check box. Returns false without adding a message
        /// for non-block objects and for CPU DBs that are not DeleteAndLoad; otherwise it returns
        /// true.
        /// </summary>
        private bool CreateOneDownloadMessage(ICoreObject oneSwLoadObject, S7DownloadInstruction instruction, ref ILoadMessage loadMessage, ref ILoadMessageCategoryLine subCategoryLineOverwriteBlocks, ref ILoadMessageCategoryLine subCategoryLineDownloadBlocks)
        {
            if (!oneSwLoadObject.IsCodeBlockData() && !oneSwLoadObject.IsDataBlockData())
            {
                return false;
            }

            string messageSuffix = m_StartWithSelectionDownload ? "" : "_Consistent";
            IGeneralBlockSourceData sourceData = oneSwLoadObject.GetAttributeSet<IGeneralBlockSourceData>();
            string blockAddress = sourceData.BlockType.ToString() + sourceData.Number.ToString();
            string[] messageParameters = new string[] { oneSwLoadObject.GetName(), blockAddress };

            bool isCompiled = true;
            // A block counts as not compiled when any compile artifact is still needed, or when
            // its expando attribute KHP_OutOfDate is true; a missing attribute counts as false.
            IGenericAttributeSet expandoData = oneSwLoadObject.GetAttributeSet(typeof(IExpandoInformationData)) as IGenericAttributeSet;
            if (sourceData.CompileArtifacts != CompileNeededFor.None)
            {
                isCompiled = false;
            }
            else if (expandoData.GetAttribute("KHP_OutOfDate") != null && (bool)expandoData.GetAttribute("KHP_OutOfDate"))
            {
                isCompiled = false;
            }

            // DeleteAndLoad means the block is missing at the target. An uncompiled block becomes
            // a compile error set to DoNotLoad. A selected block becomes ID_DOWNLOAD_1 and is
            // switched to Overwrite, and any other block becomes ID_DOWNLOAD_2 and is set to
            // DoNotLoad.
            if (instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.DeleteAndLoad)
            {
                if (sourceData.BlockLanguage != ProgrammingLanguage.CPU_DB && !isCompiled)
                {
                    loadMessage = subCategoryLineDownloadBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "ID_COMPILE_ERROR_1", messageParameters, EvaluateDownloadCheckBox);
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                }
                else if (m_SelectedObjectsToLoad.Contains(oneSwLoadObject))
                {
                    loadMessage = subCategoryLineDownloadBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "ID_DOWNLOAD_1" + messageSuffix, messageParameters, EvaluateDownloadCheckBox);
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.Overwrite;
                }
                else
                {
                    loadMessage = subCategoryLineDownloadBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "ID_DOWNLOAD_2" + messageSuffix, messageParameters, EvaluateDownloadCheckBox);
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                }
            }
            else if (!isCompiled)
            {
                // Uncompiled CPU DBs get no message; other uncompiled blocks are reported as
                // compile errors in the overwrite line and are not loaded.
                if (sourceData.BlockLanguage == ProgrammingLanguage.CPU_DB)
                {
                    return false;
                }
                if (subCategoryLineOverwriteBlocks == null)
                {
                    subCategoryLineOverwriteBlocks = m_LoadMessageCategoryLines4StandardProgramBlocks.AddSubCategoryLine(MessageServiceId, "SubCategoryOverwriteBlocks");
                }
                loadMessage = subCategoryLineOverwriteBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "ID_COMPILE_ERROR_1", messageParameters, EvaluateDownloadCheckBox);
                instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
            }
            else if (instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.DoNotLoad)
            {
                if (sourceData.BlockLanguage == ProgrammingLanguage.CPU_DB)
                {
                    return false;
                }
                if (subCategoryLineOverwriteBlocks == null)
                {
                    subCategoryLineOverwriteBlocks = m_LoadMessageCategoryLines4StandardProgramBlocks.AddSubCategoryLine(MessageServiceId, "SubCategoryOverwriteBlocks");
                }
                if (m_StartWithSelectionDownload && m_SelectedObjectsToLoad.Contains(oneSwLoadObject))
                {
                    loadMessage = subCategoryLineOverwriteBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "ID_OVERWRITE_DB" + messageSuffix, messageParameters, EvaluateDownloadCheckBox);
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.Overwrite;
                }
                else
                {
                    loadMessage = subCategoryLineOverwriteBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "ID_NOT_OVERWRITE_1" + messageSuffix, messageParameters, EvaluateDownloadCheckBox);
                }
            }
            else
            {
                m_OnlineBlockAccess.AccessHeader(sourceData.BlockType.ToBlockClass(), sourceData.Number);
                IOamBlock onlineBlock = GetOnlineBlock(m_BlockDirectory, sourceData.BlockType.ToBlockClass(), sourceData.Number);
                ICoreAttributes coreAttributes = oneSwLoadObject.GetAttributeSet<ICoreAttributes>();

                // True for a DB with a CPU DB online counterpart, outside a complete download.
                // Such a block gets BL_OVERWRITE_ERROR, which InitLoadMessageCheckBox marks as an
                // error and which EvaluateDownloadCheckBox keeps at DoNotLoad even when ticked.
                bool isDataBlockOverCpuDb = !m_DownloadAllBlocks &&
                    coreAttributes.Subtype == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.DB.ToString() &&
                    onlineBlock != null &&
                    ((IOnlineBlockHeader)onlineBlock.ExtHeader).Language == OamBlockLanguage.CPU_DB;

                if (isDataBlockOverCpuDb)
                {
                    loadMessage = subCategoryLineOverwriteBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, "BL_OVERWRITE_ERROR", messageParameters, EvaluateDownloadCheckBox);
                }
                else if (m_SelectedObjectsToLoad.Contains(oneSwLoadObject))
                {
                    string messageId = "ID_OVERWRITE_1";
                    // A DB overwritten over a connection (no card slot) gets the REINIT_DB wording
                    // instead of the plain overwrite wording; the same choice is made for the
                    // unselected _2 variant below.
                    if (m_LoadConnection.CardReaderSlot == null && oneSwLoadObject.GetObjectType().IsTypeOf(DataBlockData.FullName))
                    {
                        messageId = "ID_REINIT_DB_1";
                    }
                    loadMessage = subCategoryLineOverwriteBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, messageId + messageSuffix, messageParameters, EvaluateDownloadCheckBox);
                }
                else
                {
                    string messageId = "ID_OVERWRITE_2";
                    if (m_LoadConnection.CardReaderSlot == null && oneSwLoadObject.GetObjectType().IsTypeOf(DataBlockData.FullName))
                    {
                        messageId = "ID_REINIT_DB_2";
                    }
                    loadMessage = subCategoryLineOverwriteBlocks.AddMessage(m_LoadConnection.OfflineTarget, MessageServiceId, messageId + messageSuffix, messageParameters, EvaluateDownloadCheckBox);
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                }
            }

            // PrivateObject is how the evaluators and DetermineNeededReInitStatus find the
            // instruction that belongs to a message.
            loadMessage.PrivateObject = instruction;
            loadMessage.Enabled = true;
            InitLoadMessageCheckBox(loadMessage);
            return true;
        }

        /// <summary>
        /// Collects packed type and number keys for every loadable offline object except CPU DBs
        /// (subtype DB.CPU). Type and number come from the ILoadableObjectS7 set of the linked
        /// loadable binary, so objects without a binary are left out, and their online counterparts
        /// are then treated as online-only. Example: type 8 with number 1 gives 8 × 4294967296 + 1
        /// = 34359738369.
        /// </summary>
        private static HashSet<long> CreateLoadObjectsHashSet(ICoreObjectCollection loadObjects)
        {
            HashSet<long> loadObjectKeys = new HashSet<long>();
            foreach (ICoreObject loadObject in loadObjects)
            {
                if (!loadObject.IsTypeOf(typeof(Parent4LoadableBinaryData)))
                {
                    continue;
                }

                ICoreAttributes coreAttributes = loadObject.GetAttributeSet<ICoreAttributes>();
                if (coreAttributes.Subtype == "DB.CPU")
                {
                    continue;
                }

                ICoreObject loadableBinary = loadObject.GetLinkedObject(Parent4LoadableBinaryData.LoadableBinaries);
                if (loadableBinary == null)
                {
                    continue;
                }

                ILoadableObjectS7 loadableObject = (ILoadableObjectS7)loadableBinary.GetAttributeSet(typeof(ILoadableObjectS7), false);
                if (loadableObject != null)
                {
                    long blockKey = loadableObject.BlockType;
                    blockKey <<= 32;
                    blockKey += loadableObject.BlockNumber;
                    loadObjectKeys.Add(blockKey);
                }
            }
            return loadObjectKeys;
        }

        /// <summary>
        /// Any change to the instruction list re-evaluates whether the CPU must be stopped.
        /// </summary>
        private void MyS7DownloadDescriptionModifiedHandler(object sender, S7DownloadDescriptionModifiedEventArgs args)
        {
            CheckCategoryLine4CpuControl();
        }

        private void MyLoadConditionCallback(LoadConditionModifiedBaseArgs loadConditionModifiedBaseArgs)
        {
            CheckCategoryLine4CpuControl();
        }

        /// <summary>
        /// Counts the instructions that will load, meaning those whose behavior name is Overwrite
        /// or DeleteAndLoad. It then switches the stop-module client condition on when that count
        /// exceeds m_MaximumLinkIn or a complete download runs. Example: a limit of 3 with four
        /// loading instructions gives true; with a limit of -1, any count, even zero, gives true.
        /// </summary>
        private void CheckCategoryLine4CpuControl()
        {
            if (m_ClientConditionIdStopModules <= 0)
            {
                return;
            }

            int blocksToLink = 0;
            foreach (S7DownloadInstruction instruction in m_S7DownloadDescription.InstructionList)
            {
                string loadBehavior = instruction.LoadBehavior.ToString();
                if (loadBehavior == "Overwrite" || loadBehavior == "DeleteAndLoad")
                {
                    blocksToLink++;
                }
            }

            // A complete download always asks for the stop regardless of the count.
            bool stopNeeded = blocksToLink > m_MaximumLinkIn || m_DownloadAllBlocks;
            LoadConditionService.ChangeClientConditionStatus(m_ClientConditionIdStopModules, stopNeeded);
        }

        /// <summary>
        /// Evaluator of the standard program blocks category line, reacting to its combo box. For
        /// the complete-download category, every sub line and message is ticked and locked. For the
        /// normal and failsafe categories, item 0 locks everything in the consistent state, item 1
        /// unlocks the messages with defaults per sub line, and item 2 unticks and locks all.
        /// Returns whether any value was set.
        /// </summary>
        private static bool EvaluateCategoryLine4StandardProgramBlocks(ILoadMessage loadMessage)
        {
            bool changed = false;
            if (loadMessage.LoadMessageList == null)
            {
                return changed;
            }

            // In the complete-download category every block and every sub line is ticked and read
            // only, so nothing can be deselected.
            if (loadMessage.MessageId == "StandardProgramBlocksAll")
            {
                foreach (ILoadMessage subCategoryLine in loadMessage.LoadMessageList)
                {
                    foreach (ILoadMessage message in subCategoryLine.LoadMessageList)
                    {
                        message.ReadOnly = true;
                        message.SetInputValue(true.ToString(), false);
                    }
                    subCategoryLine.ReadOnly = true;
                    subCategoryLine.SetInputValue(true.ToString(), false);
                }
                changed = true;
            }

            // Only the normal and the failsafe categories have a combo box to evaluate; the
            // complete-download category ends here.
            if (loadMessage.MessageId != "StandardProgramBlocks" && loadMessage.MessageId != "StandardProgramBlocks_failsafe")
            {
                return changed;
            }

            // Item 0, consistent download: only ID_NOT_OVERWRITE_1 and ID_OVERWRITE_DB end up
            // unticked, and all other messages, including compile errors, are ticked and locked.
            if (loadMessage.SelectedComboBoxItem == 0)
            {
                // Consistent download: everything is fixed
                foreach (ILoadMessageCategoryLine subCategoryLine in loadMessage.LoadMessageList)
                {
                    foreach (ILoadMessage message in subCategoryLine.LoadMessageList)
                    {
                        string messageId = message.MessageId;
                        if (messageId == "ID_OVERWRITE_1" || messageId == "ID_OVERWRITE_1_Consistent")
                        {
                            message.SetInputValue(true.ToString(), true);
                        }
                        else if (messageId == "ID_NOT_OVERWRITE_1" || messageId == "ID_NOT_OVERWRITE_1_Consistent")
                        {
                            message.SetInputValue(false.ToString(), false);
                        }
                        else if (messageId == "ID_COMPILE_ERROR_1")
                        {
                            message.SetInputValue(true.ToString(), true);
                        }
                        else if (messageId == "ID_OVERWRITE_DB" || messageId == "ID_OVERWRITE_DB_Consistent")
                        {
                            message.SetInputValue(false.ToString(), true);
                        }
                        else
                        {
                            message.SetInputValue(true.ToString(), true);
                        }
                        message.ReadOnly = true;
                    }
                }
                changed = true;
            }
            else if (loadMessage.SelectedComboBoxItem == 1)
            {
                // Selection download: the user may choose
                foreach (ILoadMessageCategoryLine subCategoryLine in loadMessage.LoadMessageList)
                {
                    // Item 1, selection download: the _1 and overwrite-DB variants are ticked and
                    // the _2, not-overwrite and compile-error variants are unticked. The delete
                    // sub line is unticked as a whole. Messages with ids not listed keep their
                    // current value.
                    string subCategoryId = subCategoryLine.MessageId;
                    if (subCategoryId == "SubCategoryDownloadBlocks")
                    {
                        foreach (ILoadMessage message in subCategoryLine.LoadMessageList)
                        {
                            message.ReadOnly = false;
                            string messageId = message.MessageId;
                            if (messageId == "ID_DOWNLOAD_1" || messageId == "ID_DOWNLOAD_1_Consistent")
                            {
                                message.SetInputValue(true.ToString(), true);
                            }
                            else if (messageId == "ID_DOWNLOAD_2" || messageId == "ID_DOWNLOAD_2_Consistent" ||
                                     messageId == "ID_COMPILE_ERROR_1")
                            {
                                message.SetInputValue(false.ToString(), true);
                            }
                        }
                    }
                    else if (subCategoryId == "SubCategoryOverwriteBlocks")
                    {
                        foreach (ILoadMessage message in subCategoryLine.LoadMessageList)
                        {
                            message.ReadOnly = false;
                            string messageId = message.MessageId;
                            if (messageId == "ID_OVERWRITE_1" || messageId == "ID_OVERWRITE_1_Consistent" ||
                                messageId == "ID_REINIT_DB_1" || messageId == "ID_REINIT_DB_1_Consistent" ||
                                messageId == "ID_OVERWRITE_DB" || messageId == "ID_OVERWRITE_DB_Consistent")
                            {
                                message.SetInputValue(true.ToString(), true);
                            }
                            else if (messageId == "ID_NOT_OVERWRITE_1" || messageId == "ID_NOT_OVERWRITE_1_Consistent" ||
                                     messageId == "ID_COMPILE_ERROR_1" ||
                                     messageId == "ID_OVERWRITE_2" || messageId == "ID_OVERWRITE_2_Consistent" ||
                                     messageId == "ID_REINIT_DB_2" || messageId == "ID_REINIT_DB_2_Consistent")
                            {
                                message.SetInputValue(false.ToString(), true);
                            }
                        }
                    }
                    else if (subCategoryId == "SubCategoryDeleteBlocks")
                    {
                        foreach (ILoadMessage message in subCategoryLine.LoadMessageList)
                        {
                            message.ReadOnly = false;
                        }
                        subCategoryLine.SetInputValue(false.ToString(), true);
                    }
                }
                changed = true;
            }
            else if (loadMessage.SelectedComboBoxItem == 2)
            {
                // No download
                foreach (ILoadMessageCategoryLine subCategoryLine in loadMessage.LoadMessageList)
                {
                    foreach (ILoadMessage message in subCategoryLine.LoadMessageList)
                    {
                        message.SetInputValue(false.ToString(), true);
                        message.ReadOnly = true;
                    }
                }
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Maps the state of one download or overwrite message onto its instruction. A displayed
        /// feedback cell takes precedence, and only a Yes confirmation counts as ticked; otherwise
        /// the input value is compared case-insensitively with true. After updating the parent line
        /// and the DB reinit condition, a change fires the description event. The return value
        /// reports whether the status changed.
        /// </summary>
        private bool EvaluateDownloadCheckBox(ILoadMessage loadMessage)
        {
            bool changed = false;
            S7DownloadInstruction instruction = loadMessage.PrivateObject as S7DownloadInstruction;
            if (instruction == null)
            {
                return false;
            }

            bool isChecked = false;
            // The feedback cell here is the single-block overwrite confirmation that
            // CreateLoadPreviewMessagesAndInstructions attaches to the message.
            if (loadMessage.FeedbackMessageCellDisplayed)
            {
                if (loadMessage.FeedbackMessageCell.ConfirmationResult == ConfirmationResult.Yes)
                {
                    isChecked = true;
                }
            }
            else if (loadMessage.InputValue.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "true")
            {
                isChecked = true;
            }

            bool isErrorMessage = loadMessage.MessageId == "ID_COMPILE_ERROR_1" ||
                                  loadMessage.MessageId == "BL_COMPILE_NOT_POSSIBLE_KHP" ||
                                  loadMessage.MessageId == "BL_OVERWRITE_ERROR";

            if (isChecked)
            {
                if (isErrorMessage)
                {
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                }
                else if (ILoadConnection.Connection == null)
                {
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DeleteAndLoad;
                }
                else
                {
                    instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.Overwrite;
                }

                // A ticked error message keeps DoNotLoad. Any other ticked message loads as
                // DeleteAndLoad without a connection or as Overwrite with one. Only a status at
                // Warning or above is set back to OK, or to Error for error messages, and that
                // counts as a change.
                if (loadMessage.ReadyForLoad >= LoadMessageStatus.Warning)
                {
                    loadMessage.ReadyForLoad = isErrorMessage ? LoadMessageStatus.Error : LoadMessageStatus.OK;
                    changed = true;
                }
            }
            else
            {
                instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                if (loadMessage.ReadyForLoad < LoadMessageStatus.Warning)
                {
                    loadMessage.ReadyForLoad = LoadMessageStatus.Warning;
                    changed = true;
                }
                // Unticked error messages always report a change, even when the status was already
                // Warning, so the description event fires for them every time.
                if (isErrorMessage)
                {
                    loadMessage.ReadyForLoad = LoadMessageStatus.Warning;
                    changed = true;
                }
            }

            loadMessage.UpdateParent();
            SetReInitStatus(loadMessage);
            if (changed)
            {
                m_S7DownloadDescription.FireS7DownloadDescriptionModifiedEvent();
            }
            return changed;
        }

        /// <summary>
        /// Maps a delete message onto its instruction. When ticked, the instruction becomes Delete
        /// and a warning becomes OK; when unticked, it becomes DoNotLoad and the status becomes at
        /// least a warning. Only a status change fires the description event; the DB reinit
        /// condition is not touched here.
        /// </summary>
        private bool EvaluateDeleteOnlineCheckBox(ILoadMessage loadMessage)
        {
            bool changed = false;
            S7DownloadInstruction instruction = loadMessage.PrivateObject as S7DownloadInstruction;
            if (instruction == null)
            {
                return false;
            }

            bool isChecked = false;
            if (loadMessage.FeedbackMessageCellDisplayed)
            {
                if (loadMessage.FeedbackMessageCell.ConfirmationResult == ConfirmationResult.Yes)
                {
                    isChecked = true;
                }
            }
            else if (loadMessage.InputValue.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "true")
            {
                isChecked = true;
            }

            if (isChecked)
            {
                instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.Delete;
                if (loadMessage.ReadyForLoad >= LoadMessageStatus.Warning)
                {
                    loadMessage.ReadyForLoad = LoadMessageStatus.OK;
                    changed = true;
                }
            }
            else
            {
                instruction.LoadBehavior = S7DownloadInstructionLoadBehaviorType.DoNotLoad;
                if (loadMessage.ReadyForLoad < LoadMessageStatus.Warning)
                {
                    loadMessage.ReadyForLoad = LoadMessageStatus.Warning;
                    changed = true;
                }
            }

            if (changed)
            {
                m_S7DownloadDescription.FireS7DownloadDescriptionModifiedEvent();
            }
            return changed;
        }

        /// <summary>
        /// Returns true as soon as any message in the same overwrite sub line links to a DB
        /// instruction that still loads (Overwrite or DeleteAndLoad). It throws BlockLogicException
        /// for messages under any other line, so callers check the parent id first, as
        /// SetReInitStatus does.
        /// </summary>
        private bool DetermineNeededReInitStatus(ILoadMessage loadMessage)
        {
            if (loadMessage.Parent.MessageId != "SubCategoryOverwriteBlocks")
            {
                throw new BlockLogicException("wrong subcategory type");
            }

            foreach (ILoadMessage message in loadMessage.Parent.LoadMessageList)
            {
                S7DownloadInstruction instruction = message.PrivateObject as S7DownloadInstruction;
                if (instruction != null && instruction.BlockType == OamBlockType.DB &&
                    (instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.Overwrite ||
                     instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.DeleteAndLoad))
                {
                    return true;
                }
            }
            return false;
        }

        private void SetReInitStatus(ILoadMessage loadMessage)
        {
            if (loadMessage == null)
            {
                throw new ArgumentNullException("loadMessage");
            }

            // Acts only when DBReinitialization would be true or is true in run and the message
            // sits under the overwrite line. The reinit client condition is then switched on or
            // off, depending on whether a DB in that line still loads.
            SetConditionStatus reInitStatus = LoadConditionService.GetSetConditionStatus("DBReinitialization", m_LoadConnection);
            if (reInitStatus == SetConditionStatus.wouldBeTrue || reInitStatus == SetConditionStatus.trueInRun)
            {
                if (loadMessage.Parent != null && loadMessage.Parent.MessageId != null &&
                    loadMessage.Parent.MessageId == "SubCategoryOverwriteBlocks")
                {
                    LoadConditionService.ChangeClientConditionStatus(m_ClientConditionIdReInit, DetermineNeededReInitStatus(loadMessage));
                }
            }
        }

        private IList<ExpandDownload> GetExpandDownloadList(ICoreObjectCollection coreObjectCollection)
        {
            IList<ExpandDownload> expandList = new List<ExpandDownload>();
            foreach (ICoreObject coreObject in coreObjectCollection)
            {
                expandList.Add(new ExpandDownload(coreObject));
            }
            return expandList;
        }

        /// <summary>
        /// Queries the code and data blocks that belong to the controller target and have load type
        /// S7BLOCK. The collection is disposed after the ExpandDownload wrappers have been built
        /// from it.
        /// </summary>
        private IList<ExpandDownload> GetAllOfflineObjects(ICoreObject controllerTarget)
        {
            string queryText = "USING Siemens.Automation.ObjectFrame USING Siemens.Automation.DomainModel USING Siemens.Simatic.Lang.Model.Blocks SELECT block.OBJECTS FROM OBJECTS(" +
                               controllerTarget.GetObjectType().FullName +
                               ") ta, ta->SWObjectsBelongingToMe<CodeBlockData, DataBlockData> block WHERE block.ILoadObject.LoadType = 'S7BLOCK'";
            IQueryExpression query = controllerTarget.Context.CreateQuery(queryText);
            ICoreObjectCollection offlineObjects = controllerTarget.Context.GetCoreObjectCollection(query, new ICoreObject[] { controllerTarget }, CollectionFlag.None);
            IList<ExpandDownload> expandList = GetExpandDownloadList(offlineObjects);
            offlineObjects.Dispose();
            return expandList;
        }

        /// <summary>
        /// Loaded from the target's own working context on every call, not from this service's
        /// WorkingContext; the same holds for the two helpers below.
        /// </summary>
        private IOnlineBlockService GetOnlineBlockService(ICoreObject target)
        {
            IWorkingContext workingContext = target.GetWorkingContext();
            return (IOnlineBlockService)workingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
        }

        private IOnlineObjectProvider GetOnlineObjectProvider(ICoreObject target)
        {
            IWorkingContext workingContext = target.GetWorkingContext();
            return (IOnlineObjectProvider)workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.PEOnlineObjectProvider");
        }

        private IOnlineObjectBrowser GetOnlineObjectBrowser(ICoreObject cardReader)
        {
            IWorkingContext workingContext = cardReader.GetWorkingContext();
            return (IOnlineObjectBrowser)workingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineObjectBrowser");
        }

        /// <summary>
        /// Returns the single block that matches the type and number. It returns null for a null
        /// directory, the default block class, a negative number, a filter that cannot be created,
        /// or a result that does not hold exactly one block.
        /// </summary>
        private IOamBlock GetOnlineBlock(IOamBlockDirectory blocks, BlockClass type, int blockNumber)
        {
            if (blocks == null || type == default(BlockClass) || blockNumber < 0)
            {
                return null;
            }

            IBlockFilterCollection filterCollection = blocks.CreateBlockFilterCollection();
            if (filterCollection == null)
            {
                return null;
            }

            IBlockFilter filter = filterCollection.CreateFilter(type.ToOamBlockType(), blockNumber, blockNumber);
            if (filter == null)
            {
                return null;
            }
            filterCollection.Add(filter);

            IOamBlockCollection foundBlocks = blocks.Filter(filterCollection, OamFilterFlags.BlocksOnly);
            if (foundBlocks == null || foundBlocks.Count != 1)
            {
                return null;
            }
            return foundBlocks[0];
        }

        #endregion

        #region ICheckBeforeDownload Members

        /// <summary>
        /// Main download check. It picks the block directory of the memory card drive or of the
        /// SPS7 connection, and stops on missing products, duplicate block addresses or blocks that
        /// forbid download. It then builds the category line, messages and instructions, and reads
        /// the CPU mode and link-in limit to set the stop-module and DB-reinit conditions. At the
        /// end it hands the description back through LoadData and closes the card drive.
        /// </summary>
        void ICheckBeforeDownload.CheckBeforeDownload(int id)
		{
        	if (m_LoadConnection == null)
			{
				return;
			}
        	IEpromS7BlocksDrive epromBlocksDrive = null;
            bool cardMemoryCardWillBeFormatted = false;
            ISPS7Connection spS7Connection = null;
            m_ClientConditionIdStopModules = 0;
            m_ClientConditionIdReInit = 0;
            bool isFailsafe = false;
            // Each run starts from an empty instruction list, so instructions from an earlier
            // check do not carry over.
            m_S7DownloadDescription.Clear();

			// Check, if the cards memory get formatted for example
            if (m_LoadConnection.CardReaderSlot != null)
            {
                epromBlocksDrive = CardReaderService.GetDrive(m_LoadConnection.CardReaderSlot);
                m_BlockDirectory = epromBlocksDrive.Blocks;

                if (LoadConditionService != null)
                {
                    // A FormatMemoryCard condition that would be true or is true means every block
                    // is loaded as DeleteAndLoad and no delete messages are created.
                    SetConditionStatus cardMemoryCheck = LoadConditionService.GetSetConditionStatus("FormatMemoryCard", m_LoadConnection);
                    cardMemoryCardWillBeFormatted = (cardMemoryCheck == SetConditionStatus.wouldBeTrue |
                                   cardMemoryCheck == SetConditionStatus.trueInRun);
                }
            }
            else
            {
                // We trigger a reconnect, if the connection is not online
                try
                {
                    // A reconnect is tried only when no online SPS7 connection exists. A connect
                    // or address exception ends the check silently, without any messages or
                    // instructions.
                    spS7Connection = ILoadConnection.GetConnectionOfConnectionType("SPS7") as ISPS7Connection;
                    if (spS7Connection == null || spS7Connection.State != OamConnectionState.Online)
                    {
                        if (ILoadConnection.ReConnect())
                        {
                            spS7Connection = ILoadConnection.GetConnectionOfConnectionType("SPS7") as ISPS7Connection;
                        }
                    }
                }
                catch (ConnectException)
                {
                    return;
                }
                catch(AddressNotFoundException)
                {
                    return;
                }
                
                // Without a connection, m_BlockDirectory is not assigned here, and the card-slot
                // branch is not taken either.
                if (spS7Connection != null)
                {
                    m_BlockDirectory = spS7Connection.Blocks;
                }
            }

            // The block access works on the online target when there is one, otherwise on the card
            // slot.
            m_OnlineBlockAccess = OnlineBlockAccess.GetBlockAccess(m_LoadConnection.OnlineTarget ?? m_LoadConnection.CardReaderSlot, m_BlockDirectory);

			// Check, if released software products are installed
			var missingProductsAsString = ReleaseManagementUtils.GetMissingProductsAsString(ILoadConnection.OfflineTarget);
	        // Missing products end the check after closing the card drive. The message is added
	        // only when the category line NotAllProductsInstalleds already exists.
	        if (missingProductsAsString != null)
	        {
				if (epromBlocksDrive != null) CardReaderService.CloseDrive(epromBlocksDrive);
				var category = ILoadMessageHeadline["NotAllProductsInstalleds"];
		        if (category != null)
		        {
			        category.AddMessage(null, MessageServiceId, "BL_NOT_ALL_PRODUCTS_INSTALLED", new[] {missingProductsAsString.ToString()});
			        
		        }	
		        return;
            }

			// Check whether the correct teleservice version is active for ET200S CPUs
			SetConditionStatus teleserviceCompatibility = LoadConditionService.SetCondition("ActiveTIS", this.ILoadConnection, this.ILoadMessageHeadline, (NameObjectCollection)null);

            // In a consistent download, every remaining non-failsafe code or data block is added
            // to the selection, so all of them get the _1 message variants and are loaded.
            if (!m_StartWithSelectionDownload)
            {
                foreach (ICoreObject onlineCoreObject in LoadData.ObjectsToLoad)
                {
                    IFailSafe isFailSafe = onlineCoreObject.GetAttributeSet(typeof(IFailSafe)) as IFailSafe;
                    if (isFailSafe != null && isFailSafe.IsFailSafe)
                    {
                        continue;
                    }
                    if (m_SelectedObjectsToLoad.Contains(onlineCoreObject))
                    {
                        continue;
                    }
                    if (onlineCoreObject.GetObjectType().IsTypeOf(CodeBlockData.FullName) ||
                        onlineCoreObject.GetObjectType().IsTypeOf(DataBlockData.FullName))
                    {
                        m_SelectedObjectsToLoad.Add(onlineCoreObject);
                    }
                }
            }

            // Disposed before returning on the duplicate-address, download-prohibition and normal
            // paths.
            ICoreObjectCollection loadableBlocks = ILoadConnection.OfflineTarget.Persistence.CreateCoreObjectCollection();

            // Remove everything except blocks and an handle failsafe
            foreach (ICoreObject onlineCoreObject in LoadData.ObjectsToLoad)
            {
                // Failsafe blocks stay in this collection and only switch the category id to the
                // failsafe variant; CreateLoadPreviewMessagesAndInstructions skips them when it
                // creates instructions.
                if (onlineCoreObject.GetObjectType().IsTypeOf(DataBlockData.FullName) ||
                    onlineCoreObject.GetObjectType().IsTypeOf(CodeBlockData.FullName))
                {
                    loadableBlocks.Add(onlineCoreObject);

                    IFailSafe isFailSafe = onlineCoreObject.GetAttributeSet(typeof(IFailSafe)) as IFailSafe;
                    if (isFailSafe != null && isFailSafe.IsFailSafe)
                    {
                        isFailsafe = true;
                    }
                }
            }
			
			// Two blocks with the same type and number stop the download; the message is added
			// only when the NeedCompiles category line exists.
			if (HasDuplicates(loadableBlocks) == true)
			{
				var category = ILoadMessageHeadline["NeedCompiles"];
				if (category != null)
				{
					category.AddMessage(null, MessageServiceId, "BL_DOWNLOAD_DUPLICATE_ADDRESS", null);
				}	
                loadableBlocks.Dispose();
                if (epromBlocksDrive != null) CardReaderService.CloseDrive(epromBlocksDrive);
				return;
			}

            // Check if we got any editor prohibition blocks in the list. If we do, we don't allow download
            if (loadableBlocks.Count > 0)
            {
                // mayDownload becomes false at the first block that forbids download. A block
                // without a business logic object ends the scan with the result found so far.
                bool mayDownload = true;
				foreach (var onlineCoreObject in loadableBlocks)
				{
					var onlineBlock = onlineCoreObject.GetBusinessLogicBlock_Internal() as IBlock;
					if (onlineBlock == null)
						break;
					
					mayDownload &= onlineBlock.IsDownloadAllowed;
					if (!mayDownload)
						break;
                }
                if (!mayDownload)
                {
	                var category = ILoadMessageHeadline["NeedCompiles"];
	                if (category != null)
	                {
						category.AddMessage(null, MessageServiceId, "BL_DOWNLOAD_EDITORPROHIBITION", null);
	                }						
		            loadableBlocks.Dispose();
		            if (epromBlocksDrive != null) CardReaderService.CloseDrive(epromBlocksDrive);
		            return;
		        }
            }

            // The category id is StandardProgramBlocksAll for a complete download,
            // StandardProgramBlocks_failsafe when a failsafe block is present, and
            // StandardProgramBlocks otherwise.
            string downloadCategory = m_DownloadAllBlocks ? "StandardProgramBlocksAll" : "StandardProgramBlocks";
            if (downloadCategory == "StandardProgramBlocks")
            {
                if (isFailsafe)
                {
                    downloadCategory += "_failsafe";
                }
            }
            if (!CreateDownloadCategoryline(downloadCategory))
            {
                return;
            }

            // Create regular messages, and calculate instructionlist
            int loadInstructionCount = CreateLoadPreviewMessagesAndInstructions(loadableBlocks, spS7Connection, cardMemoryCardWillBeFormatted);

            // Check link in information
            SetConditionStatus clientConditionActiveStopModules = SetConditionStatus.notActiveOrActive;
            // onePlus is true when the CPU reports Run and notSupportet when it reports Stop. With
            // no connection or any other mode, both stay false and no stop-module condition is set
            // below.
            bool onePlus = false;
            bool notSupportet = false;
            if (spS7Connection != null)
            {
                onePlus = spS7Connection.NodeControl.RemoteCondition == OamRemoteCondition.Run;
                notSupportet = spS7Connection.NodeControl.RemoteCondition == OamRemoteCondition.Stop;
            }
            // The link-in limit is read only from a CPU in Run; in every other case it is -1.
            if (onePlus)
            {
                m_MaximumLinkIn = GetMaximumLinkIn(spS7Connection.Diagnose);
            }
            else
            {
                m_MaximumLinkIn = -1;
            }
            // Whether the stop confirmation is suppressed is a property of the target's MDD
            // download attributes.
            var softwareTargetService = Welrator.Lang.Toolbox.ServiceContainer.GetStandardService<ISWTargetResolver>(ILoadConnection.OfflineTarget.GetWorkingContext());
            IMDDService service = IecplUtilities.GetTargetInfo(softwareTargetService.GetSWTarget(ILoadConnection.OfflineTarget)).MDD;
            bool stopConformationSuppressed = service.DownloadAttributes.StopConfirmationSuppressed;

            // First start the dialog for stopping modules, if this is necessary
            if (notSupportet)
            {
                // A CPU already in Stop gets the stop-module condition with its halt message, and
                // the link-in limit is cleared to -1.
                clientConditionActiveStopModules = LoadConditionService.SetCondition("StopModule",
                                                      m_LoadConnection, m_LoadMessageHeadLine, MessageServiceId, "StopModule_Message_HALT", null,
                                                      out m_ClientConditionIdStopModules);
                if (!stopConformationSuppressed)
                {
                    LoadConditionService.SetActionValueToNoAction("StopModule", ILoadConnection);
                }
                m_MaximumLinkIn = -1;
            }
            if (onePlus)
            {
                // In Run, a complete download sets the stop condition without a message, and too
                // many loading messages set it with a message. Otherwise only the current status
                // is read. Example: limit 3 and five messages set the condition with a message.
                if (m_DownloadAllBlocks)
                {
                    clientConditionActiveStopModules = LoadConditionService.SetCondition("StopModule",
                                                  m_LoadConnection, m_LoadMessageHeadLine, null,
                                                  out m_ClientConditionIdStopModules);

                    if (!stopConformationSuppressed)
                    {
                        LoadConditionService.SetActionValueToNoAction("StopModule", ILoadConnection);
                    }
                }
                else if (loadInstructionCount > m_MaximumLinkIn)
                {
                    clientConditionActiveStopModules = LoadConditionService.SetCondition("StopModule",
                                                  m_LoadConnection, m_LoadMessageHeadLine,
                                          MessageServiceId, "AdditionalLoadConditionMessage01",
                                        null,
                                        out m_ClientConditionIdStopModules);
                    if (!stopConformationSuppressed)
                    {
                        LoadConditionService.SetActionValueToNoAction("StopModule", ILoadConnection);
                    }
                }
                else
                {
                    clientConditionActiveStopModules = LoadConditionService.GetSetConditionStatus("StopModule", m_LoadConnection);
                }

                // When the CPU will not be stopped, the first DB found in each overwrite sub line
                // registers the DBReinitialization condition, then sets its status from that line
                // through SetReInitStatus.
                if (clientConditionActiveStopModules != SetConditionStatus.trueInRun &&
                    clientConditionActiveStopModules != SetConditionStatus.wouldBeTrue)
                {
                    // Now check for overwriting DBs. That will cause a DBreinitialization needed for 1+ CPUs
                    foreach (ILoadMessage subCategoryLine in m_LoadMessageCategoryLines4StandardProgramBlocks.LoadMessageList)
                    {
                        if (subCategoryLine != null && subCategoryLine.MessageId == "SubCategoryOverwriteBlocks")
                        {
                            foreach (ILoadMessage message in subCategoryLine.LoadMessageList)
                            {
                                S7DownloadInstruction s7DownloadInstruction = message.PrivateObject as S7DownloadInstruction;
                                if (s7DownloadInstruction != null && s7DownloadInstruction.BlockType == OamBlockType.DB)
                                {
                                    LoadConditionService.SetCondition("DBReinitialization", m_LoadConnection,
                                                                                          m_LoadMessageHeadLine, "BlockLogic.PlusBlockConsistencyService.LoadConditionBusinessLogic",
                                                                                          "MessageLoadConditionDBReinitializationInRun",
                                                                                          null,
                                                                                          out m_ClientConditionIdReInit);

                                    SetReInitStatus(message);
                                    break;
                                }                                
                            }
                        }
                    }
                }
            }
            loadableBlocks.Dispose();

            // The filled description goes back into LoadData so that IPreDownload.Init picks up
            // the same object.
            LoadData.BusinessLogicLoadInfo = m_S7DownloadDescription;
            if (epromBlocksDrive != null)
            {
                CardReaderService.CloseDrive(epromBlocksDrive);
            }        
        }

		/// <summary>
		/// Validates the arguments and the connection state, subscribes the handlers, and decides
		/// between consistent, selection and complete download. It throws when the id is below 1,
		/// when required arguments are null, or when the connection is connecting, connected,
		/// write-protected or has reconnect disabled. When the online target has no target info,
		/// m_LoadConnection is left null and every later download check of this instance returns at
		/// once.
		/// </summary>
		void ICheckBeforeDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, ILoadData loadData, ILoadCommonData loadCommonData)
		{
			if (id < 1)
				throw new ArgumentOutOfRangeException("id");

			if (loadConnection == null)
				throw new ArgumentNullException("loadConnection", "ICheckBeforeDownload.Init");

            // If load connection status is not offline, then we remove the load connection, because
            // a download is not allowed into these states
            if (loadConnection.Connection != null)
            {
                if (loadConnection.Connection.State == OamConnectionState.Connecting ||
                    loadConnection.Connection.State == OamConnectionState.Connected ||
                    loadConnection.Connection.State == OamConnectionState.WritingProtection ||
                    loadConnection.ReConnectInfo == ReConnectStatus.Disabled)
                {
                    throw new OnlineException(ErrorID.OnlineRequestAssignedToOtherConnection, OnlineReturnValue.OnlineRequestAssignedToOtherConnection);
                }
            }

            if (loadConnection.OnlineTarget != null)
            {
                if (IecplUtilities.GetTargetInfo(loadConnection.OnlineTarget) == null)
                {
                    m_LoadConnection = null;
                    return;
                }
            }

            ILoadCommandExtension.DownloadFinished += ILoadCommandExtension_DownloadFinished;

	        m_LoadCommand = command ?? throw new ArgumentNullException("command", "ICheckBeforeDownload.Init");
	        m_MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException("messagePathFactory", "ICheckBeforeDownload.Init");
	        m_LoadMessageHeadLine = loadMessageHeadline ?? throw new ArgumentNullException("loadMessageHeadline", "ICheckBeforeDownload.Init");
	        m_LoadConnection = loadConnection;
	        LoadData = loadData ?? throw new ArgumentNullException("loadData", "ICheckBeforeDownload.Init");
	        LoadCommonData = loadCommonData ?? throw new ArgumentNullException("loadCommonData", "ICheckBeforeDownload.Init");

			// Initial selection: every non-failsafe code or data block that is to be loaded.
			m_SelectedObjectsToLoad = ILoadConnection.OfflineTarget.Persistence.CreateCoreObjectCollection();
            foreach (var onlineCoreObject in LoadData.ObjectsToLoad)
            {
                IFailSafe isFailSafe = onlineCoreObject.GetAttributeSet(typeof(IFailSafe)) as IFailSafe;
                if (isFailSafe != null && isFailSafe.IsFailSafe)
                {
                    continue;
                }
                if (onlineCoreObject.GetObjectType().IsTypeOf(CodeBlockData.FullName) || 
                    onlineCoreObject.GetObjectType().IsTypeOf(DataBlockData.FullName))
                {
                    m_SelectedObjectsToLoad.Add(onlineCoreObject);
                }
            }
            // Selection download is switched on by the first command object that is a load object
            // with an ILoadObject set, or by a folder whose lowercase subtype is
            // programblocksfolder.subfolder.
            foreach (object commandObject in command.CommandObjects)
            {
                if (commandObject is ICoreObject)
                {
                    ICoreObject coreObjectItem = (ICoreObject)commandObject;
                    if (coreObjectItem != null)
                    {
                        if (coreObjectItem.IsTypeOf(typeof(LoadObjectData)))
                        {
                            ILoadObject loadObject = (ILoadObject)coreObjectItem.GetAttributeSet(typeof(ILoadObject), false);
                            if (loadObject == null)
                            {
                                continue;
                            }
                            m_StartWithSelectionDownload = true;
                            break;
                        }
                        if (coreObjectItem.IsTypeOf(typeof(FolderData)))
                        {
                            ICoreAttributes folderData = coreObjectItem.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                            if (folderData != null &&
                                folderData.Subtype.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "programblocksfolder.subfolder")
                            {
                                m_StartWithSelectionDownload = true;
                                break;
                            }
                        }
                    }
                }
            }
            // A complete download overrides any selection found above.
            if (ILoadCommand.Arguments["AdditionalLoadInfo"] != null && 
                (string)ILoadCommand.Arguments["AdditionalLoadInfo"] == "COMPLETE")
            {
                m_DownloadAllBlocks = true;
                m_StartWithSelectionDownload = false;
            }

            // The description from an earlier step is reused when present; otherwise a new one is
            // created with OperatingModeStopNeeded false and stored in LoadData.
            m_S7DownloadDescription = (S7DownloadDescription)LoadData.BusinessLogicLoadInfo;
            if (m_S7DownloadDescription == null)
            {
                m_S7DownloadDescription = new S7DownloadDescription();
                LoadData.BusinessLogicLoadInfo = m_S7DownloadDescription;
                m_S7DownloadDescription.OperatingModeStopNeeded = false;
            }
            EventHandler<S7DownloadDescriptionModifiedEventArgs> s7DownloadDescriptionModified = MyS7DownloadDescriptionModifiedHandler;
            m_S7DownloadDescription.S7DownloadDescriptionModified += s7DownloadDescriptionModified;

            if (LoadConditionService != null)
            {
                // Stop-module condition changes also re-run CheckCategoryLine4CpuControl through
                // MyLoadConditionCallback.
                LoadConditionService.RegisterLoadConditionCallback("StopModule",
                                                                   m_LoadConnection, MyLoadConditionCallback);
            }
        }

        /// <summary>
        /// When anything is to be loaded, it turns on compile-before-download and adds a single
        /// compile request for the code block folder of the software target, with load type
        /// S7BLOCK. Returns whether a request was added. A null list throws only after the flag has
        /// been set.
        /// </summary>
        bool ICheckBeforeDownload.CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
		{
			if ((m_LoadConnection == null))
			{
				return false;
			}

			if(LoadData.ObjectsToLoad.Count>0)
			{
				CompileSupport.DoMakeCompileBeforeDownload = true;

                ISWTargetResolver targetResolver = Welrator.Lang.Toolbox.ServiceContainer.GetStandardService<ISWTargetResolver>(ILoadConnection.OfflineTarget.GetWorkingContext());
			    ICoreObject folder = IFolderService.GetAppropriateFolder(targetResolver.GetSWTarget(ILoadConnection.OfflineTarget), CodeBlockData.FullName, false, true);
                NeedCompile old4newDownload = new NeedCompile(folder, "S7BLOCK");

                if (objectsToCompileList == null)
                {
                    throw new ArgumentNullException("objectsToCompileList");
                }
                objectsToCompileList.Add(old4newDownload);
				return true;
			}

			return false;
		}
	
		/// <summary>
		/// Clears the compile-before-download flag set by CheckForNeedCompile.
		/// </summary>
		void ICheckBeforeDownload.Dispose()
		{
            CompileSupport.DoMakeCompileBeforeDownload = false;
            LoadCommonData = null;
		}

        /// <summary>
        /// Adds every S7BLOCK code or data block of the offline target that is not yet in
        /// ObjectsToLoad. It returns true even when nothing was added, and a null list throws only
        /// when there is something to add.
        /// </summary>
        bool ICheckBeforeDownload.ExpandDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
			if ((m_LoadConnection == null))
			{
				return false;
			}

            IList<ExpandDownload> allOfflineObjects = GetAllOfflineObjects(ILoadConnection.OfflineTarget);

            foreach (ExpandDownload expandObject in allOfflineObjects)
            {
                if (!LoadData.ObjectsToLoad.Contains(expandObject.ObjectToDownload))
                {
                    if (additionalObjectsToDownloadList == null)
                    {
                        throw new ArgumentNullException("additionalObjectsToDownloadList");
                    }
                    additionalObjectsToDownloadList.Add(expandObject);                    
                }
            }
            
            return true;
        }

	    #endregion

        #region IPreDownload Members

        /// <summary>
        /// Only the load data, the description and the connection are taken here. Fields such as
        /// m_MaximumLinkIn and m_DownloadAllBlocks are not set, so PreTargetDownload uses whatever
        /// earlier calls on this instance left in them.
        /// </summary>
        void IPreDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData)
		{
			LoadData = loadData;
            m_S7DownloadDescription = (S7DownloadDescription)LoadData.BusinessLogicLoadInfo;
            m_LoadConnection = loadConnection;
		}

	    void IPreDownload.PreDeviceDownload(int id)
	    {
	    }

	    /// <summary>
	    /// Prepares the instruction list just before the target is loaded. For a running CPU that
	    /// is not being stopped, outside a complete download, it moves delete instructions behind
	    /// the loads. It then marks the load instructions at which the CPU links in the blocks, and
	    /// stores the description back into LoadData.
	    /// </summary>
	    void IPreDownload.PreTargetDownload(int id)
	    {
            int current = 1;
	        S7DownloadInstruction firstLoadInstruction = null;

            ISPS7Connection spS7Connection = ILoadConnection.GetConnectionOfConnectionType("SPS7") as ISPS7Connection;

            SetConditionStatus clientConditionActiveStopModules = LoadConditionService.GetSetConditionStatus("StopModule", m_LoadConnection);
            // Applies only while the stop-module status is something other than notActive,
            // wouldBeTrue or trueInRun, the CPU is in Run, and the download is not complete.
            if (clientConditionActiveStopModules != SetConditionStatus.notActive &&
                clientConditionActiveStopModules != SetConditionStatus.wouldBeTrue &&
                clientConditionActiveStopModules != SetConditionStatus.trueInRun &&
                spS7Connection != null && spS7Connection.NodeControl.RemoteCondition == OamRemoteCondition.Run &&
                !m_DownloadAllBlocks)
            {
                // In case of stopping modules in IM867 the delete instruction is not needed,
                // because a completely new downloaded area is implicit consistent
                // so we check here, if there are any delete instructions and remove these from the list.
                // Later we call a download so no reset memory is needed.
                List<S7DownloadInstruction> loadInstructions = new List<S7DownloadInstruction>();
                List<S7DownloadInstruction> deleteInstructions = new List<S7DownloadInstruction>();

                foreach (S7DownloadInstruction instruction in m_S7DownloadDescription.InstructionList)
                {
                    if (instruction.LoadBehavior != S7DownloadInstructionLoadBehaviorType.DoNotLoad)
                    {
                        if (instruction.LoadBehavior == S7DownloadInstructionLoadBehaviorType.Delete)
                        {
                            deleteInstructions.Add(instruction);
                        }
                        else
                        {
                            loadInstructions.Add(instruction);
                        }
                    }
                }
            
                // We remove the delete instructions and recreate the load instruction list

                if (deleteInstructions.Count > 0)
                {
                    // The list is rebuilt with load instructions first and delete instructions
                    // last, and DoNotLoad entries are dropped. Example: [Delete DB5, Overwrite
                    // FC1, DoNotLoad FB2] becomes [Overwrite FC1, delete DB5]. Without any delete
                    // instruction, the list stays untouched.
                    m_S7DownloadDescription.Clear();
                    foreach (S7DownloadInstruction instruction in loadInstructions)
                    {
                        if (instruction.S7ObjectToLoad != null)
                        {
                            m_S7DownloadDescription.AddLoadInstruction(instruction.S7ObjectToLoad, instruction.LoadBehavior, false);						    
                        }
                    }
                    foreach (S7DownloadInstruction instruction in deleteInstructions)
                    {
                        m_S7DownloadDescription.AddDeleteInstruction(instruction.BlockType, instruction.BlockNumber);						
                    }

                    m_S7DownloadDescription.FireS7DownloadDescriptionModifiedEvent();
                }
            }

            // Set the linkin marks, if too much blocks must be downloaded
            foreach (S7DownloadInstruction instruction in m_S7DownloadDescription.InstructionList)
            {
                // current counts the loading instructions from 1. A mark is set on every
                // m_MaximumLinkIn-th one, and when current equals the size of the whole list.
                // Example: with limit 2 and four loading instructions in a list of four, the 2nd
                // and 4th are marked. With limit -1, every value modulo -1 is 0, so every loading
                // instruction is marked.
                if (instruction.LoadBehavior != S7DownloadInstructionLoadBehaviorType.Delete &&
                    instruction.LoadBehavior != S7DownloadInstructionLoadBehaviorType.DoNotLoad)
                {
                    if (current % m_MaximumLinkIn == 0 || current == m_S7DownloadDescription.InstructionList.Count)
                    {
                        instruction.LinkIn = true;
                    }
                    ++current;
                    firstLoadInstruction = instruction;
                }
            }

            // After the loop this variable holds the last loading instruction. It is marked here
            // so the final batch is linked in even when delete or DoNotLoad entries keep current
            // from reaching the list size. Example: limit 3, four loads and one delete: the 3rd
            // and then the 4th are marked.
            if (firstLoadInstruction != null && !firstLoadInstruction.LinkIn)
            {
                firstLoadInstruction.LinkIn = true;
            }

			LoadData.BusinessLogicLoadInfo = m_S7DownloadDescription;
	    }

	    void IPreDownload.Dispose()
	    {
	    }

        #endregion

        #region static helper methods

        /// <summary>
        /// Reports whether two non-deleted code or data blocks share the same type and number;
        /// other objects are skipped. Example: type 2 with number 5 gives the key 0x20005, and a
        /// second block with the same pair makes Add fail and the method return true. A null list
        /// throws ArgumentNullException, and an element that is not an ICoreObject throws
        /// InvalidCastException.
        /// </summary>
        public static bool HasDuplicates(IEnumerable blockList)
        {
            // ReSharper disable PossibleMultipleEnumeration
            if (blockList == null)
                throw new ArgumentNullException("blockList");

            // ReSharper restore PossibleMultipleEnumeration
            PEHashSet<int> hashSet = new PEHashSet<int>();

            // ReSharper disable PossibleMultipleEnumeration
            foreach (var blockObject in blockList)
            {

                ICoreObject onlineCoreObject = (ICoreObject)blockObject;
                if (onlineCoreObject.IsDeleted)
                    continue;

                IObjectTypeInfo typeInfo = onlineCoreObject.GetObjectType();

                if (!(typeInfo.IsTypeOf(CodeBlockData.FullName) || typeInfo.IsTypeOf(DataBlockData.FullName)))
                    continue;

                IGeneralBlockSourceData onlineBlock = onlineCoreObject.GetAttributeSet<IGeneralBlockSourceData>();

                // bits  0-15: number
                // bits 16-31: type

                int key = (int)onlineBlock.BlockType << 16;
                key |= onlineBlock.Number & 0xFFFF;

                if(!hashSet.Add(key))       // key already exists
                    return true;
            }

            // ReSharper restore PossibleMultipleEnumeration
            return false;

        }
        #endregion 

        #region Private helper methods

        /// <summary>
        /// Runs the upload with cross-reference sync disabled, inside the ReadBlockInformation
        /// context. It first regenerates library elements, then transforms every object in
        /// ObjectsToLoad. While notifications are suspended, it regenerates the interfaces and then
        /// the bodies of the recorded pairs. The finally block re-enables sync and closes a card
        /// drive opened by GetBlockList, also when a transformation fails.
        /// </summary>
        private bool DoIUploadUpload()
        {
            IOamBlockDirectory blockList = GetBlockList();

            IOnlineClassicBlockAccess blockAccess = OnlineBlockAccess.GetBlockAccess(m_LoadConnection.OfflineTarget, blockList);

            ITransform transformator =
                new Transformator((ISPS7Connection) m_LoadConnection.Connection,
                                  m_LoadConnection.OfflineTarget);

            try
            {
                // Every path out of the try block reaches the finally block that enables
                // cross-reference sync again.
                XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);
                using (GlobalContext.SwitchContext(OperationContext.ReadBlockInformation))
                {
                    // Regenerate also the library elements which were copied to project for this upload
                    RegenerateLibraryElements(blockAccess, blockList, transformator);
                    
                    // Create the OfflineCoreObjects in which the transformed online objects will be saved
					var suspensionFactory = new Welrator.Lang.Notification.NotificationSuspensionFactory(ILoadConnection.OfflineTarget);
                    using (var notify = suspensionFactory.Suspend())
                    {
                        // Any stops enumerating at the first false result. Later objects are then
                        // not transformed, nothing is regenerated and SendNotifications is not
                        // called.
                        if (LoadData.ObjectsToLoad.Select(onlineCoreObject => TransformAndCreateOfflineCoreObject(onlineCoreObject, blockAccess, blockList, transformator))
                                .Any(ok => !ok))
                        {
                            return false;
                        }

                        // Regenerate the Interface of the CoreObject to Offline and Initialize it.
                        RegenerateInterfaceOfOfflineCoreObject();

                        // Regenerate the Implementation
                        RegenerateBodyOfOfflineCoreObject();
                        notify.SendNotifications();
                    }
                }
            }
            finally
            {
                // m_UploadBlocksDrive is non-null only for a card reader upload, where
                // GetBlockList opened the drive.
                XRefDataSourceServiceCoordinator.EnableXRefSync(WorkingContext);
                if (m_UploadBlocksDrive != null)
                {
                    CardReaderService.CloseDrive(m_UploadBlocksDrive);
                    m_UploadBlocksDrive = null;
                }
            }
            return true;
        }

        /// <summary>
        /// For each library element part found for the uploaded blocks, copies the library type and
        /// then the part into the project. When an online block carries the element's name, the
        /// copied element is rebuilt from that online block through the transformator. Elements
        /// without a matching online name are skipped, and a block that cannot be read or converted
        /// ends the whole method.
        /// </summary>
        private void RegenerateLibraryElements(IOnlineClassicBlockAccess blockAccess, IOamBlockDirectory blockList, ITransform transformator)
        {
            var libraryService = VELVOTROLibraryService;

            Dictionary<string, ICoreObject> onlineLibraryElements;
            var libElements = GetAllLibraryElementsForCopyingToProject(out onlineLibraryElements, libraryService);
            foreach (var internalCoreObject in libElements)
            {
                // Required, because we need to know the version of the online library type.
                var typeAttributes = internalCoreObject.Part.GetAttributeSet<ICoreTypeObjectAttributes>();

                // Copy the library type we found in the path to the location which is also used for the regular library on compile
                var libType = libraryService.FindAndCopyLibraryType("VGUID:" + typeAttributes.VersionId.ToString(),
                                                                    m_LoadConnection.OfflineTarget, LibraryElementNamespace.Project, true);

                // copy the part with the online version number to the library type
                var libElement =
                    libraryService.CopyLibraryPartToProject(internalCoreObject.Part, libType, m_LoadConnection.OfflineTarget, true);

                // regenerate the payload of the created library element
                ICoreObject onlineBlock;
                
                // The lookup uses the copied element's name as key, matching the header names
                // collected in GetAllLibraryElementsForCopyingToProject.
                if (!onlineLibraryElements.TryGetValue(libElement.GetName(), out onlineBlock))
                {
                    continue;
                }

                IIECPLObject libBlock = (IIECPLObject)onlineBlock.GetBusinessLogicBlock_Internal();

                // A block that cannot be accessed, or a failed conversion below, returns from the
                // method, so the remaining library elements are left as plain copies.
                IOamBlock asObject = GetAsObject(blockAccess, blockList, libBlock);
                if (asObject == null)
                {
                    return;
                }

                // Get the further information to the regenerate
                var libAdaptInformation = new InitializationData();
                var libraryElementError = transformator.AStoES(asObject, libAdaptInformation);
                if (libraryElementError.Failed)
                {
                    return;
                }

                ((Transformator)transformator).AdaptLibElement(libAdaptInformation, libElement);
                ((Transformator)transformator).AdaptBlock(asObject, libElement);
            }
        }

        /// <summary>
        /// Builds one search entry per uploaded object, skipping online data blocks, from its
        /// source data and header information. The library service then finds matching element
        /// parts for the target's compatibility version. onlineLibraryElements maps each header
        /// name to the first object that carries it; later objects with the same name are not
        /// added.
        /// </summary>
        private IEnumerable<PLInternal.IIdentifiedPlcLibraryElementPart> GetAllLibraryElementsForCopyingToProject(out Dictionary<string, ICoreObject> onlineLibraryElements, VELVOTROLibraryServiceInternal libraryService)
        {
            var libToSearch = new List<PlcLibraryPartInformation>();
            onlineLibraryElements = new Dictionary<string, ICoreObject>();

            // get entries for the upload task, we need copies to make TRef available
            var onlineBLs = new List<ICoreObject>(LoadData.ObjectsToLoad);

            foreach (var onlineStateObj in onlineBLs)
            {
                // No Online Data block library types
                if (!onlineStateObj.GetObjectType().IsTypeOf(typeof (OnlineDataBlockData)))
                {
                    var blockSource = (IGeneralBlockSourceData) onlineStateObj.GetAttributeSet(typeof (IGeneralBlockSourceData));
                    var headerInformation = (VelvoTroHeaderData) onlineStateObj.GetAttributeSet(typeof (VelvoTroHeaderData));

                    var plibi = new PlcLibraryPartInformation(blockSource.InterfaceModifiedId, headerInformation.HeaderFamily,
                                                              headerInformation.HeaderName, headerInformation.HeaderAuthor, headerInformation.HeaderVersion, blockSource.BlockType.ToBlockClass(), blockSource.Number);

                    libToSearch.Add(plibi);

                    // Only the first object with a given header name is kept, so the dictionary
                    // never receives a duplicate key.
                    if (!onlineLibraryElements.ContainsKey(headerInformation.HeaderName))
                        onlineLibraryElements.Add(headerInformation.HeaderName, onlineStateObj);
                }
            }

            var libElements = libraryService.FindLibraryElementParts(libToSearch, m_LoadConnection.OfflineTarget,
                                                                     InternalUtilities.GetCompatibilityVersion(
                                                                         m_LoadConnection.OfflineTarget));
            return libElements;
        }

        /// <summary>
        /// For a card reader upload, opens the card drive and keeps it in m_UploadBlocksDrive so
        /// DoIUploadUpload can close it. Otherwise it uses the block list of the SPS7 connection.
        /// </summary>
        private IOamBlockDirectory GetBlockList()
        {
            IOamBlockDirectory blockList;
            if (m_LoadConnection.CardReaderSlot != null)
            {
                m_UploadBlocksDrive = CardReaderService.GetDrive(m_LoadConnection.CardReaderSlot);
                blockList = m_UploadBlocksDrive.Blocks;
            }
            else
            {
                blockList = ((ISPS7Connection)m_LoadConnection.Connection).Blocks;
            }
            return blockList;
        }

        /// <summary>
        /// Reads one online block, converts it and, for DBs or blocks that are not library
        /// instances, creates and adapts an offline block. The online and offline pair is then
        /// recorded in m_UploadPairs for the regenerate steps. Failures are logged with the block
        /// name under m_ParentMessageCell from the finally block. Returns false for an inaccessible
        /// block or a failed conversion or creation; library-instance code blocks return true
        /// without a pair.
        /// </summary>
        private bool TransformAndCreateOfflineCoreObject(ICoreObject onlineCoreObject,
                                IOnlineClassicBlockAccess blockAccess,
                                IOamBlockDirectory blockList,
                                ITransform transformator)
        {
            IIECPLObject onlineBlock = (IIECPLObject)onlineCoreObject.GetBusinessLogicBlock_Internal();
            Error error = new Error();

            try
            {
                IOamBlock asObject = GetAsObject(blockAccess, blockList, onlineBlock);

                if (asObject == null)
                {
                    error = new Error(ErrorCode.OLM_E_EPN_NETWORK_INTERRUPTED);
                    return false;
                }

                // Get the further information to the regenerate
                IInitializationData initOnlineBlock = new InitializationData();

                error = transformator.AStoES(asObject, initOnlineBlock);
                if (error.Failed)
                {
                    return false;
                }

                // A code block that is a library instance gets no offline block and no pair here;
                // its content comes from the library elements handled in
                // RegenerateLibraryElements.
                if ((onlineBlock.Blocktype == BlockClass.DB) || initOnlineBlock.LibraryInstance == null)
                {
                    // Transform it, meaning create CoreObject and fill it with syncNames               
                    ICoreObject transformedOfflineCoreObject;
                    error = ((Transformator)transformator).CreateBlock(initOnlineBlock, asObject, out transformedOfflineCoreObject);
                    if (error.Failed)
                    {
                        return false;
                    }

                    ((Transformator)transformator).AdaptBlock(asObject, transformedOfflineCoreObject);

                    if (onlineBlock.Blocktype == BlockClass.DB || initOnlineBlock.LibraryInstance == null)
                    {
                        m_UploadPairs.Add(onlineCoreObject, transformedOfflineCoreObject);
                    }
                }
            }
            finally
            {
                if (error.Failed)
                {
                    MessageCellParameters parameters = 
                        new MessageCellParameters(null, new object[] { onlineBlock.Name });
                    // The error is logged only when it failed, which covers both the network
                    // interruption case and a failed conversion or creation.
                    ILoadFeedbackContext.Log(c_LoadService_ServiceId, c_LoadFailed_ErrorId, LoadDisplayStrategy, parameters, null, m_ParentMessageCell);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when the block cannot be accessed. Otherwise it filters the directory for
        /// that type and number and returns the first block found.
        /// </summary>
        private static IOamBlock GetAsObject(IOnlineClassicBlockAccess blockAccess, 
                                             IOamBlockDirectory blockList,
                                             IIECPLObject iecplObject)
        {
            // AccessBlock must succeed before the block list is filtered, because the filter works
            // on what that access made available in the list.
            if (!blockAccess.AccessBlock(iecplObject.Blocktype, iecplObject.Number))
            {
                return null;
            }

            // Get the information from the HITTempObject
            IBlockFilterCollection filterCollection = blockList.CreateBlockFilterCollection();

            IBlockFilter filter = filterCollection.CreateFilter(iecplObject.Blocktype.ToOamBlockType(),
                                          iecplObject.Number,
                                          iecplObject.Number);
            filterCollection.Add(filter);

            IOamBlockCollection onlineBlocks = blockList.Filter(filterCollection, OamFilterFlags.BlocksOnly);
            IOamBlock asObject = onlineBlocks[0];
            return asObject;
        }

        /// <summary>
        /// Regenerates the interface of every uploaded offline block that is not derived from
        /// another object. This happens with changes on its timestamps locked out and with its
        /// ident manager registered for block access. It runs for all pairs before any body is
        /// regenerated.
        /// </summary>
        private void RegenerateInterfaceOfOfflineCoreObject()
        {
            foreach (var coreObject in m_UploadPairs)
            {
                var offlineCoreObject = coreObject.Value;

                IIECPLObject libBlock = (IIECPLObject)offlineCoreObject.GetBusinessLogicBlock_Internal();
                // The GDB's knowhow protection properties are not synchronized with the online CPU's GDBs.(CR-17481)
                var wasDerived = IsDerivedFrom(libBlock.Blocktype, offlineCoreObject);
                // Derived blocks, meaning those with an IsDerivedFrom link found by IsDerivedFrom,
                // are left as created by the transformator.
                if (!wasDerived)
                {
                    var timeStamps = libBlock.TimeStamps;
                    using (timeStamps.LockoutChanges())
                    {
                        using (libBlock.IdentManager.Register(IdentManagerRegisterMode.AccessingBlock))
                        {
                            var regeneratedElement = libBlock.GetLanguageService<IRegenerateClassicBlock>();
                            if (regeneratedElement != null) regeneratedElement.RegenerateInterface();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For every pair, regenerates the body of non-derived blocks and marks LAD and FBD blocks
        /// as not supported after upload. It then runs the upload create hook of the online block
        /// and logs a success message; the hook and the log also run for derived blocks.
        /// </summary>
        private void RegenerateBodyOfOfflineCoreObject()
        {
            foreach (var coreObject in m_UploadPairs)
            {
                var offlineCoreObject = coreObject.Value;

                IIECPLObject libBlock = (IIECPLObject)offlineCoreObject.GetBusinessLogicBlock_Internal();
                var wasDerived = IsDerivedFrom(libBlock.Blocktype, offlineCoreObject);
                // The GDB's knowhow protection properties are not synchronized with the online CPU's GDBs.(CR-17481)
                if (!wasDerived)
                {
                    var regenerateClassicBlock = libBlock.GetLanguageService<IRegenerateClassicBlock>();
                    if (regenerateClassicBlock != null) regenerateClassicBlock.RegenerateBody(null);
                }

                var generalBlockSourceData = offlineCoreObject.GetAttributeSet<IGeneralBlockSourceData>();

                // LAD and FBD blocks get the NotSupportedAfterUpload expando flag, increase the
                // target's counter and have their make level set to business logic.
                if (generalBlockSourceData.BlockLanguage == ProgrammingLanguage.Ladder ||
                   generalBlockSourceData.BlockLanguage == ProgrammingLanguage.FBD)
                {
                    offlineCoreObject.SetIECPLExpandoData("NotSupportedAfterUpload", true);
                    ProgramInformation.IncrementNotSupportedAfterUpload(ILoadConnection.OfflineTarget);
                    offlineCoreObject.SetMakeLevel(MakeLevel.BusinessLogic, true);
                }

                // Run the create hook of the online block for the upload
                var onlineCoreObject = coreObject.Key;
                IBlock theBlock = onlineCoreObject.GetBusinessLogicBlock_Internal() as IBlock;
                if (theBlock != null)
                {
                    // The create hook is run on the online block from the pair's key, not on the
                    // new offline block.
                    theBlock.ExecuteCreateHook(HookingContext.Upload);
                }
                MessageCellParameters parameters = 
                    new MessageCellParameters(null, new object[] { libBlock.Name });
                ILoadFeedbackContext.Log(c_LoadService_ServiceId, c_LoadSuccessfull_ErrorId, LoadDisplayStrategy, parameters, 
                                         null, m_ParentMessageCell);
            }
        }

        /// <summary>
        /// UDTs are checked through the UserTypeData link, and FB, GDB and OB blocks through the
        /// CodeBlockData link, both excluding TRefs. Every other block class, for example FC or DB,
        /// returns false.
        /// </summary>
        private static bool IsDerivedFrom(BlockClass blockType, ICoreObject esObject)
        {
            ICoreObjectCollection indirects = null;
            switch (blockType)
            {
                case BlockClass.UDT:
                    indirects = esObject.GetLinkedObjects(UserTypeData.IsDerivedFrom, GetLinkedObjectsFlags.ExcludeTRefs);
                    break;
                case BlockClass.FB:
                case BlockClass.GDB:
                case BlockClass.OB:
                    indirects = esObject.GetLinkedObjects(CodeBlockData.IsDerivedFrom, GetLinkedObjectsFlags.ExcludeTRefs);
                    break;
            }
            
            return indirects !=null && indirects.Count != 0;
        }

        private static IIECPLObject FindCurrentUploadedBlock(PEDictionary<uint, IIECPLObject> uploadedBLs, BlockClass blockType, int blockNumber)
        {
            IIECPLObject uploadBlock;
            // The key is the runtime id built from block class and number, the same way CollectBLs
            // builds it, so a reference to a block uploaded in this run resolves to that block.
            RId2 runtimeIdBlocks = new RId2(blockType, (ushort)blockNumber, false);
            uploadedBLs.TryGetValue((uint)runtimeIdBlocks, out uploadBlock);
            return uploadBlock;
        }

        /// <summary>
        /// Maps the runtime id of each uploaded offline block to its business logic object. An
        /// object without one throws BlockLogicException.
        /// </summary>
        private static PEDictionary<uint, IIECPLObject> CollectBLs(ICollection<ICoreObject> uploadOfflineObjects)
        {
            var uploadedBlocks = new PEDictionary<uint, IIECPLObject>(uploadOfflineObjects.Count);
            foreach (var onlineCoreObject in uploadOfflineObjects)
            {
                var iecplObject = IecplUtilities.GetIECPLObject(onlineCoreObject);
                Debug.Assert(iecplObject != null);
                if (iecplObject == null)
                {
                    throw new BlockLogicException("Couldn't load iecpl business logic object for uploaded block");
                }
                RId2 rId2 = new RId2(iecplObject.Blocktype, (ushort)iecplObject.Number, false);
                uploadedBlocks.Add((uint)rId2, iecplObject);
            }
            return uploadedBlocks;
        }

        /// <summary>
        /// True only when the DeviceUpload argument is the string "true" exactly, compared
        /// case-sensitively; a missing command or argument gives false.
        /// </summary>
        private bool IsStationUpload()
        {
            if (ILoadCommand == null)
            {
                return false;
            }
            string deviceOnlineUpload = ILoadCommand.Arguments["DeviceUpload"] as string;
            return deviceOnlineUpload != null && deviceOnlineUpload.Equals("true");
        }

        /// <summary>
        /// True when the CommandObjects argument is a List&lt;ICoreObject&gt; containing a device,
        /// a controller target or a card reader slot. Any other argument type, or a list without
        /// such an object, gives false.
        /// </summary>
        private static bool IsCompleteUpload(ICommand uploadCommand)
		{
			List<ICoreObject> commands = null;
            if (uploadCommand.Arguments["CommandObjects"] != null)
            {
                commands = uploadCommand.Arguments["CommandObjects"] as List<ICoreObject>;
            }
			
			// ReSharper disable PossibleMultipleEnumeration
			// no side effects in iterators
			if (commands == null) return false;
			foreach (var coreObject in commands)
			{
				if (coreObject != null)
				{
					if (coreObject.IsTypeOf(typeof(DeviceData)) ||
						coreObject.IsTypeOf(typeof(S7ControllerTargetData)) ||
						coreObject.IsTypeOf(typeof(CardReaderSlotData)))
					    return true;
				}
			}
			// ReSharper restore PossibleMultipleEnumeration

			return false;
		}

		 /// <summary>
		 /// Collects the offline blocks and UDTs that are not synchronized with the CPU, together
		 /// with all tags, system data types and FB templates. The result is returned so
		 /// CheckBeforeUpload can store it as the objects to delete. When it is not empty, it also
		 /// adds the upload-to-empty-project question, which blocks the upload until it is
		 /// confirmed.
		 /// </summary>
		 private ICoreObjectCollection CheckIfOfflinePlcisEmpty(ICoreObject offlinePlc)
        {
            ICoreObjectCollection codeDataCollection = GetAllBlocksAndUdts(offlinePlc);

            ICoreObjectCollection allTagSdts = GetTagsSdtsAndFbts(offlinePlc);
            foreach (ICoreObject tagOrType in allTagSdts)
            {
                codeDataCollection.Add(tagOrType);
            }

            if (codeDataCollection.Count == 0)
		    {
		        return codeDataCollection;
            }

            // An existing UploadToEmptyProject category line is reused; otherwise one is added.
            ILoadMessageCategoryLine category = ILoadMessageHeadline["UploadToEmptyProject"] ??
                                                ILoadMessageHeadline.AddCategoryLine(
                                                    "UploadToEmptyProject",
                                                    MessageServiceId,
                                                    "UploadToEmptyProject");
					
			if (category == null)
			{
				return codeDataCollection;
			}

            category.AddMessage(ILoadConnection.OfflineTarget, MessageServiceId, "BL_UPLOAD_TO_EMPTY_PROJECT", null, OnUploadMessageAction);

            category.Expanded = true;
            return codeDataCollection;
		}

        /// <summary>
        /// Returns the tags, system data types and FB templates linked to the controller target,
        /// excluding TRefs.
        /// </summary>
        private static ICoreObjectCollection GetTagsSdtsAndFbts(ICoreObject offlinePlc)
        {
            ICoreObjectCollection linkedObjs = offlinePlc.GetLinkedObjects(ControllerTargetData.SWObjectsBelongingToMe,
                     new[] { offlinePlc.Context.Meta.GetObjectType(EAMTZTagData.FullName), 
                             offlinePlc.Context.Meta.GetObjectType(SystemDatatypeData.FullName), 
                             offlinePlc.Context.Meta.GetObjectType(FunctionBlockTemplateData.FullName)
                         },
                     GetLinkedObjectsFlags.ExcludeTRefs);
            return linkedObjs;
        }

        /// <summary>
        /// Returns the code blocks, data blocks and UDTs of the controller target, without TRefs
        /// and without objects whose online counterpart compares as Synchron or
        /// NotCheckedInSynchron. Those excluded objects are therefore not deleted before a complete
        /// upload.
        /// </summary>
        private static ICoreObjectCollection GetAllBlocksAndUdts(ICoreObject offlinePlc)
        {
            ICoreObjectCollection linkedObjs = offlinePlc.GetLinkedObjects(ControllerTargetData.SWObjectsBelongingToMe,
                         new[] { offlinePlc.Context.Meta.GetObjectType(CodeBlockData.FullName), 
                                 offlinePlc.Context.Meta.GetObjectType(DataBlockData.FullName), 
                                 offlinePlc.Context.Meta.GetObjectType(UserTypeData.FullName)
                         },
                         GetLinkedObjectsFlags.ExcludeTRefs);

            // Don't consider synchronized objects
            var synchronizedObjects = new List<ICoreObject>();
            foreach (ICoreObject currentObject in linkedObjs)
            {
                if (currentObject == null)
                {
                    continue;
                }
                ICoreObject linkedObject = currentObject.Context.GetCommonService<ISplOnlineService>().FindOnlineObject(currentObject);
                IOnlineObjectData results = (IOnlineObjectData)(linkedObject != null ? linkedObject.GetAttributeSet(typeof(IOnlineObjectData)) : null);
                if (results == null)
                {
                    continue;
                }
                // Objects without an online counterpart or without compare data stay in the list.
                if (results.OwnCompareState == OnlineCompareState.Synchron ||
                    results.OwnCompareState == OnlineCompareState.NotCheckedInSynchron)
                {
                    synchronizedObjects.Add(currentObject);
                }
            }
            linkedObjs.RemoveRange(synchronizedObjects.ToArray());
            return linkedObjs;
        }

        /// <summary>
        /// Discards in-work library type versions of by-copy instances first, then deletes the
        /// remaining objects and resets the not-supported-after-upload counter to 0. Objects
        /// already deleted during the discard are removed from the set first, so they are not
        /// deleted twice.
        /// </summary>
        private void DeleteExistingObjects(ICoreObjectCollection objectsToDelete)
		{
            if (objectsToDelete == null || objectsToDelete.Count == 0)
            {
                return;
            }
		    // The discard can delete instances on its own; DiscardLibraryTypesInTest returns
		    // exactly those objects.
		    objectsToDelete.RemoveRange(DiscardLibraryTypesInTest(objectsToDelete));
            var array = objectsToDelete.ToArray();
            ILoadConnection.OfflineTarget.Context.DeleteObjects(array);
            ProgramInformation.AdaptNotSupportedAfterUpload(IecplUtilities.GetTargetInfo(ILoadConnection.OfflineTarget), 0);		    
        }

        /// <summary>
        /// Discards the in-work version for every object whose by-copy instance has a version that
        /// is in work. It returns the objects that are marked deleted afterwards, whether the
        /// discard deleted them or not.
        /// </summary>
        private ICoreObject[] DiscardLibraryTypesInTest(ICoreObjectCollection objectsToDelete)
        {
            List<ICoreObject> test = new List<ICoreObject>();
            foreach (ICoreObject objectToDelete in objectsToDelete)
            {
                IByCopyInstanceObject byCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(objectToDelete);
                if (byCopyInstanceObject != null && byCopyInstanceObject.HasVersion() &&
                    byCopyInstanceObject.IsInWork())
                {
                    ((ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypeHelperFacade.Instance).DiscardLibraryTypeVersionBeforeRelinkInstance(
                        byCopyInstanceObject.GetVersion(), DependencyInstantiationMode.ManuallyScheduled);
                }

                if (objectToDelete.IsDeleted)
                {
                    test.Add(objectToDelete);
                }
            }

            return test.ToArray();
        }

        /// <summary>
        /// This method search all onlineDataBlocks in a certain folder and all his subfolders.
        /// </summary>
        /// <param name="parent"></param>
        private void FindOnlineDataBlocksInOnlineFolder(ICoreObject parent)
        {
            if (parent == null)
            {
                return;
            }
            // Only online data blocks and folders are linked in. An entry whose lowercase subtype
            // contains folder is searched recursively; any other entry with a subtype is added to
            // m_UploadObjects once. Entries with an empty subtype are ignored.
            IObjectTypeInfo[] types = new IObjectTypeInfo[] 
		                              { 
										  parent.Context.Meta.GetObjectType(OnlineDataBlockData.FullName), 
                                          parent.Context.Meta.GetObjectType(FolderData.FullName) 
		                              };

            ICoreObjectCollection onlineCoreObjects = parent.GetLinkedObjects(FolderData.AggregatedElements, types, GetLinkedObjectsFlags.ExcludeTRefs);
            foreach (var onlineDataBlock in onlineCoreObjects)
            {
                ICoreAttributes subFolder = (ICoreAttributes)(onlineDataBlock.GetAttributeSet(typeof(ICoreAttributes)));

                if (!String.IsNullOrEmpty(subFolder.Subtype))
                {
                    if (subFolder.Subtype.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("folder"))
                    {
                        FindOnlineDataBlocksInOnlineFolder(onlineDataBlock);
                    }
                    else
                    {
                        if (!m_UploadObjects.Contains(onlineDataBlock))
                        {
                            m_UploadObjects.Add(onlineDataBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method search all OnlineCodeBlocks in a certain folder and all his subfolders.
        /// </summary>
        /// <param name="parent"></param>
        private void FindOnlineCodeBlocksInOnlineFolder(ICoreObject parent)
        {
            if (parent == null)
            {
                return;
            }
            // Same walk as for data blocks, but it collects online code blocks; subfolders are
            // again recognized by folder in the lowercase subtype.
            IObjectTypeInfo[] types = new IObjectTypeInfo[] 
		                      { 
                                  parent.Context.Meta.GetObjectType(OnlineCodeBlockData.FullName), 
                                  parent.Context.Meta.GetObjectType(FolderData.FullName) 
		                      };

            ICoreObjectCollection codeBlocks = parent.GetLinkedObjects(FolderData.AggregatedElements, types, GetLinkedObjectsFlags.ExcludeTRefs);
            foreach (var onlineCodeBlock in codeBlocks)
            {
                ICoreAttributes subFolder = (ICoreAttributes)(onlineCodeBlock.GetAttributeSet(typeof(ICoreAttributes)));
                
                if (!String.IsNullOrEmpty(subFolder.Subtype))
                {
                    if (subFolder.Subtype.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("folder"))
                    {
                        FindOnlineCodeBlocksInOnlineFolder(onlineCodeBlock);
                    }
                    else
                    {
                        if (!m_UploadObjects.Contains(onlineCodeBlock))
                        {
                            m_UploadObjects.Add(onlineCodeBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the online target, or the card slot when there is none, and throws when both are
        /// missing. It refills m_UploadObjects with technological objects first, then data blocks
        /// and then code blocks, each added once. It returns the field itself, so later calls
        /// change the returned list.
        /// </summary>
        private List<ICoreObject> FindOnlineCoreObjects(ILoadConnection loadConnection)
        {
            if (loadConnection == null)
            {
                throw new ArgumentNullException("loadConnection");
            }

            ICoreObject device = loadConnection.OnlineTarget;
            if (device == null)
            {
                device = loadConnection.CardReaderSlot;
                if (device == null)
                {
                    throw new BlockLogicException("Don't know from where to upload !!!");
                }
            }

            // Cleared so objects from an earlier search are not uploaded again.
            m_UploadObjects.Clear();

            // fetch all Dbs for the PLC
            ICoreObject folder = IFolderService.GetAppropriateFolder(device, TechnologicalFeatureData.FullName, false, true);
            // Technological objects are taken only when they have a subtype; the data block and
            // code block searches below then use the code block folder of the same device.
            if (folder != null)
            {
                IObjectTypeInfo[] toc = new IObjectTypeInfo[] 
                            { 
                              device.Context.Meta.GetObjectType(TechnologicalFeatureData.FullName) 
                            };
                ICoreObjectCollection techDBs = folder.GetLinkedObjects(FolderData.AggregatedElements, toc, GetLinkedObjectsFlags.ExcludeTRefs);

                foreach (var techDB in techDBs)
                {
                    ICoreAttributes subFolder = (ICoreAttributes)(techDB.GetAttributeSet(typeof(ICoreAttributes)));
                    if (!String.IsNullOrEmpty(subFolder.Subtype) && !m_UploadObjects.Contains(techDB))
                    {
                        m_UploadObjects.Add(techDB);
                    }
                }
            }

            // Both block searches start from the code block folder, because data blocks and code
            // blocks are collected from the same folder tree.
            folder = IFolderService.GetAppropriateFolder(device, OnlineCodeBlockData.FullName, false, true);

            FindOnlineDataBlocksInOnlineFolder(folder);

            FindOnlineCodeBlocksInOnlineFolder(folder);

            return m_UploadObjects;
        }

        /// <summary>
        /// Restores the SFBs and SFCs in the 
        /// 1) Offline project and 
        /// 2) Block list for upload
        /// </summary>
        private bool RestoreSFBsAndSFCs()
        {
            // Keeps going after each failure and returns false when any versioned SFB or SFC lacks
            // its library type, template, part name, part or project copy. It returns true when
            // there are no such blocks, and false when the connection, device, folder or library
            // service is missing.
            bool restoreSuccessful = true;
            if (ILoadConnection == null)
            {
                return false;
            }

            ICoreObject device = ILoadConnection.CardReaderSlot ?? ILoadConnection.OnlineTarget;
            if (device == null)
            {
                return false;
            }

            ICoreObject folder = IFolderService.GetAppropriateFolder(device, OnlineCodeBlockData.FullName, false, true);
            if (folder == null)
            {
                return false;
            }

            // Only SFB and SFC blocks with a non-empty version id are collected, recursively
            // through subfolders.
            var onlineBlocks = GetSfcSfbOnlineCodeBlocks(folder);
            if (onlineBlocks.Count == 0)
            {
                return true; // no objects to handle
            }

            var libService = VELVOTROLibraryService;
            if (libService == null)
            {
                return false;
            }

            foreach (var onlineBlock in onlineBlocks)
            {
                var onlineBlockAttr = onlineBlock.GetAttributeSet<ICoreTypeObjectAttributes>();

                // search and copy LibraryType into the project
                var libType = libService.FindAndCopyLibraryType("VGUID:" + onlineBlockAttr.VersionId.ToString(),
                                                    ILoadConnection.OfflineTarget, LibraryElementNamespace.Project, true);

                if (libType == null)
                {
                    restoreSuccessful = false;
                }
                else if (libType.IsTypeOf(IECPLInstructionProxyData.FullName))
                {
                    // For instruction proxies, the part named by the block's OriginalPartName is
                    // taken from the template behind the proxy and copied into the project's
                    // library type. Other library types are copied without a part.
                    var ecsTemplate = libType.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
                    var onlineDataBlockGeneralSourceData = onlineBlock.GetAttributeSet<IGeneralBlockSourceData>();
                    if (ecsTemplate == null || string.IsNullOrEmpty(onlineDataBlockGeneralSourceData.OriginalPartName))
                    {
                        restoreSuccessful = false;
                    }
                    else
                    {
                        // Locate the part inside the ECS        
                        var libPart = libService.GetPartFromIECPLInstruction(ecsTemplate, onlineDataBlockGeneralSourceData.OriginalPartName, ILoadConnection.OfflineTarget);
                        if (libPart == null)
                        {
                            restoreSuccessful = false;
                        }
                        else
                        {
                            // Copy the ECS part to the library type in the project
                            var libElement = libService.CopyLibraryPartToProject(libPart, libType, ILoadConnection.OfflineTarget, true);

                            if (libElement == null)
                            {
                                restoreSuccessful = false;
                            }
                        }
                    }
                }
            }

            return restoreSuccessful;
        }

        /// <summary>
        /// Collects each online SFB or SFC with a version id once, recursing into entries whose
        /// lowercase subtype contains folder. Online data blocks are neither collected nor
        /// searched.
        /// </summary>
        private static List<ICoreObject> GetSfcSfbOnlineCodeBlocks(ICoreObject parent)
        {
            var ret = new List<ICoreObject>();
            if (parent == null) return ret;

            var types = new IObjectTypeInfo[] { parent.Context.Meta.GetObjectType(OnlineCodeBlockData.FullName), parent.Context.Meta.GetObjectType(FolderData.FullName) };

            var codeBlocks = parent.GetLinkedObjects(FolderData.AggregatedElements, types, GetLinkedObjectsFlags.ExcludeTRefs);
            if (codeBlocks == null) return ret;

            foreach (var onlineCodeBlock in codeBlocks)
            {
                if (onlineCodeBlock.IsTypeOf(typeof(OnlineCodeBlockData)))
                {
                    var data = onlineCodeBlock.GetAttributeSet<IGeneralBlockSourceData>();
                    if ((data.BlockType == BlockType.SFB || data.BlockType == BlockType.SFC) &&
                        onlineCodeBlock.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId != Guid.Empty)
                    {
                        if (!ret.Contains(onlineCodeBlock))
                        {
                            ret.Add(onlineCodeBlock);
                        }
                    }
                }
                else if (!onlineCodeBlock.IsTypeOf(typeof(OnlineDataBlockData)))
                {
                    var folderData = onlineCodeBlock.GetCoreAttributes();
                    if (!String.IsNullOrEmpty(folderData.Subtype) &&
                        folderData.Subtype.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("folder"))
                    {
                        var folderBlocks = GetSfcSfbOnlineCodeBlocks(onlineCodeBlock);
                        foreach (var folderBlock in folderBlocks)
                        {
                            if (!ret.Contains(folderBlock))
                            {
                                ret.Add(folderBlock);
                            }
                        }
                    }
                }
                
            }

            return ret;
        }

        /// <summary>
        /// Removes an object from ObjectsToLoad and returns true when it has no business logic
        /// object, when its block class is EVT, VERSION, TYP or GTYP, or when it compares as
        /// Synchron or NotCheckedIn. Objects without an offline-online status service stay in the
        /// list.
        /// </summary>
        private bool RemoveSomeObjectsFromLoadList(ICoreObject onlineCoreObject)
        {
            IIECPLObject iecplobject = IecplUtilities.GetIECPLObject(onlineCoreObject);
            if (iecplobject == null)
            {
                LoadData.ObjectsToLoad.Remove(onlineCoreObject);
                return true;
            }

            switch (iecplobject.Blocktype)
            {
                case BlockClass.EVT:
                case BlockClass.VERSION:
                case BlockClass.TYP:
                case BlockClass.GTYP:
                    LoadData.ObjectsToLoad.Remove(onlineCoreObject);
                    return true;
                default:
                    // Remove Objects which are Synchron or NotCheckIn
                    var ret = onlineCoreObject.GetService<IOfflineOnlineStatus>()?.CompareState;
                    // A null compare state, from a missing status service, matches neither value,
                    // so the object is kept.
                    if (ret == OnlineCompareState.Synchron || ret == OnlineCompareState.NotCheckedIn)
                    {
                        LoadData.ObjectsToLoad.Remove(onlineCoreObject);
                        return true;
                    }
                    break;
            }
            return false;
        }

	    #endregion

        #region IUpload Members

        /// <summary>
        /// The total upload size is not calculated; CanCalculateTotalUploadSize reports false to
        /// match.
        /// </summary>
        long IUpload.CalculateTotalUploadSize(int id)
	    {
	        return 0;
	    }

	    bool IUpload.CanCalculateTotalUploadSize(int id)
	    {
	        return false;
	    }
        
	    /// <summary>
	    /// Releases the references held for the upload. m_UploadObjects and m_ObjectsToDelete
	    /// become null, and m_UploadPairs is only cleared because it is readonly.
	    /// </summary>
	    void IUpload.Dispose()
	    {
	        m_LoadMessageHeadLine = null;
	        m_LoadConnection = null;
	        m_LoadCommand = null;
	        m_MessagePathFactory = null;
	        m_ParentMessageCell = null;
	        m_UploadPairs.Clear();
	        if (m_UploadObjects!=null)
	        {
	            m_UploadObjects.Clear();
	            m_UploadObjects = null;
	        }
	        if (m_ObjectsToDelete != null)
	        {
	            m_ObjectsToDelete.Clear();
	            m_ObjectsToDelete = null;
	        }
	    }

	    /// <summary>
	    /// Stores the upload arguments and decides between a complete and a partial upload. Objects
	    /// to delete are taken from BusinessLogicLoadInfo, where CheckBeforeUpload stored them.
	    /// Throws when the connection or the message path factory is null.
	    /// </summary>
	    void IUpload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
	    {
	        m_LoadMessageHeadLine = loadMessageHeadline;
            m_LoadConnection = loadConnection ?? throw new ArgumentNullException("loadConnection");
	        m_LoadCommand = command;
	        m_MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException("messagePathFactory");
	        m_ParentMessageCell = messagePathFactory.GetMessageCell(loadConnection.OfflineTarget);
	        LoadData = loadData;
	        m_IsCompleteUpload = IsCompleteUpload(m_LoadCommand);

            // We get the saved ObjectsToDelete, if we are uploading complete
            ICoreObjectCollection objectsToDelete = LoadData.BusinessLogicLoadInfo as ICoreObjectCollection;
            // When BusinessLogicLoadInfo holds no object collection, m_ObjectsToDelete keeps its
            // previous value.
            if (objectsToDelete != null)
            {
                m_ObjectsToDelete = objectsToDelete;
            }

            m_UploadPairs.Clear();
            // This working context serves the name service and the library service during the
            // upload, so VELVOTROLibraryService works only after this Init.
            m_ProjectWorkingContext = ILoadConnection.OfflineTarget.GetWorkingContext();
	    }

	    /// <summary>
	    /// Runs after all blocks are uploaded. It restores SFBs and SFCs and adapts online TRefs
	    /// for the new pairs. Then, for each uploaded block with change tracking locked out, it
	    /// renames DBs, adapts interfaces and idents, and sets target family and language levels.
	    /// Finally it marks each block unchanged and clears the pairs. The method returns true
	    /// whatever happens inside.
	    /// </summary>
	    bool IUpload.PostUploadAction(int id)
	    {
            RestoreSFBsAndSFCs();
            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(ILoadConnection.OfflineTarget);
            string targetfamily = ((VelvoTroVersionInfoAllPlcs)targetInfo.VersionInfo).PlcScopeAsString;
            IInternalFeatureSet internalFeatureSet = targetInfo.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();

            // Built once for all pairs, so ident adaptation can resolve references among all
            // blocks of this upload.
            PEDictionary<uint, IIECPLObject> uploadedBLs = CollectBLs(m_UploadPairs.Values);
            OnlineUtilities.AdaptOnlineTRefs(ILoadConnection.OfflineTarget, m_UploadPairs);

            foreach (var uploadedBL in uploadedBLs.Values)
            {
                var iecplCoreObject = uploadedBL.CoreObject;

                // We don't want the change status be altered during upload
                using (uploadedBL.TimeStamps.LockoutChanges())
                {
                    // Keep the DB and TechDB References for Renaming the DB during Upload using S7-IV.
                    if (uploadedBL is IDataBlock uploadedDB)
                    {
                        // Check if the Name was already in the model. This can only hapen if somehow
                        // uploaded onlineblocks from the online has the same name as in the model.
                        // In this case the names are ignored and the first generated name is still
                        // valid. If the check would not happen, new names are created for offline
                        // instances during the uploaded and TRef Relation are lost.
                        var nameService = m_ProjectWorkingContext.GetCommonService<INameService>();
                        // The block is renamed only when the name service returns -1 and proposes
                        // a different name than the current one.
                        var nameResult = nameService.GetUniqueValue(iecplCoreObject, typeof(ICoreAttributes).FullName + ".Name", uploadedBL.Name, true, TRefBehaviour.AutomaticRename);
                        if ((int)nameResult.Return == -1 && (uploadedBL.Name != (string)nameResult.Value))
                        {
                            iecplCoreObject.SetName((string)nameResult.Value);
                        }
                        AdaptDataBlockType(iecplCoreObject);
                    }

                    var iecplBlockInterface = (IBLBlockInterfaceInternal)uploadedBL.BlockInterface;
                    iecplBlockInterface.AdaptFromOnline(false, false);

                    var uploadBlockIdentManager = uploadedBL.IdentManager;
                    using (uploadBlockIdentManager.Register(IdentManagerRegisterMode.AccessingBlock))
                    {
                        // References to other blocks are resolved by block class and number among
                        // the blocks uploaded in this run; unknown ones resolve to null.
                        uploadBlockIdentManager.AdaptFromOnline((blockType, blockNumber) => FindCurrentUploadedBlock(uploadedBLs, blockType, blockNumber));

                        iecplBlockInterface.AdaptFromOnline(true, false);
                    }

                    // Fix KnowHowProtection on upload for technological DB's
                    var db = uploadedBL as IDataBlock;
                    if (db != null && iecplCoreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
                    {
                        InstanceDBUtil.CopyKnowHowProtection(db, null, DatablockType.NotTechnological);
                    }

                    var esObject = uploadedBL.CoreObject;
                    var iecplExpandoData = esObject.GetIECPLExpandoData();
                    var uploadTargetFamily = iecplExpandoData.GetAttribute<string>("TargetFamily", null);
                    // A block stamped with another target family gets its IE timestamp reset to
                    // the DateTime default value, except for UDTs. A block without a family gets
                    // the current one stored.
                    if (uploadTargetFamily != null)
                    {
                        if ((targetfamily != uploadTargetFamily) && (uploadedBL.Blocktype != BlockClass.UDT))
                        {
                            uploadedBL.TimeStamps.Set(TimestampType.IE, new DateTime());
                        }
                    }
                    else
                    {
                        iecplExpandoData.SetAttribute("TargetFamily", targetfamily);
                    }

                    // Language levels are stored only when the target provides the internal
                    // feature set.
                    if (internalFeatureSet != null)
                    {
                        iecplExpandoData.SetAttribute("ESFunctionalityLevel", (long)internalFeatureSet.GetESFunctionalityLevel().Major);
                        iecplExpandoData.SetAttribute("ESLanguageLevel", (long)internalFeatureSet.GetESLanguageLevel().Major);
                    }

                    // Set last, after all adaptations, so the uploaded block appears unchanged.
                    uploadedBL.CurrentChangeState = ChangeState.Unchanged;
                    if (uploadedBL is ICodeBlockInternal codeblock)
                    {
                        codeblock.RefreshLibraryTypeConformance();
                    }

                    uploadedBL.ObjectState.Invalidate();
                }
            }

	        m_UploadPairs.Clear();

	        return true;
	    }

	    /// <summary>
	    /// In a complete upload with saved objects, deletes those objects and the offline tags
	    /// first. It then runs DoIUploadUpload through the device's online command invoke and
	    /// returns its result, captured in ok. When the offline target is online, dependent online
	    /// objects are refreshed asynchronously afterwards.
	    /// </summary>
	    bool IUpload.Upload(int id)
	    {
            // Deletion happens only when CheckBeforeUpload stored a collection; for a station
            // upload that collection is null and nothing is deleted.
            if (m_IsCompleteUpload)
            {
                if (m_ObjectsToDelete != null)
                {
                    DeleteExistingObjects(m_ObjectsToDelete);
                    PlusUploadRun.DeleteOfflineTags(m_ProjectWorkingContext, ILoadConnection.OfflineTarget);
                }
            }

            bool ok = true;

            var device = ILoadConnection.OnlineTarget ?? ILoadConnection.CardReaderSlot;
            var commandInvoke = BlockConsistencyServiceCommon.GetOnlineCommandInvoke(device);
            // ok is assigned inside the lambda, so the result of DoIUploadUpload is read only
            // after Invoke returns.
            commandInvoke.Invoke(() => ok = DoIUploadUpload());

            if (ILoadConnection?.OnlineTarget != null)
            {
                IOnlineBlockService onlineBlockService = GetOnlineBlockService(ILoadConnection.OnlineTarget);

                if (onlineBlockService.IsInOnlineState(ILoadConnection.OfflineTarget))
                {
                    IOnlineObjectProvider onlineBlockProvider = GetOnlineObjectProvider(ILoadConnection.OnlineTarget);
                    onlineBlockProvider.BeginUpdateDependantOnlineObjects(ILoadConnection.OnlineTarget, null, null);
                }
            }

            return ok;
	    }

        /// <summary>
        /// Works from the object the uploaded DB was generated from, and returns for none or a
        /// TRef. An unversioned LAD or FBD code block as origin marks the DB as not supported after
        /// upload. Instance DBs of an FB or SFB are then passed with their origin to
        /// MoveToSystemblocksFolder.
        /// </summary>
        private void AdaptDataBlockType(ICoreObject uploadedCoreDataBlock)
        {
            ICoreObject origin = uploadedCoreDataBlock.GetLinkedObject(DataBlockData.IsGeneratedFrom);

            if (origin == null || origin.IsTRef)
            {
                return;
            }

            ICoreTypeObjectAttributes coreObjectAttributes = origin.GetAttributeSet<ICoreTypeObjectAttributes>();

            if (origin.IsTypeOf(CodeBlockData.FullName) &&
                coreObjectAttributes.VersionId == Guid.Empty)
            {
                IGeneralBlockSourceData codeBlockData = origin.GetAttributeSet<IGeneralBlockSourceData>();
                if (codeBlockData.BlockLanguage == ProgrammingLanguage.Ladder ||
                   codeBlockData.BlockLanguage == ProgrammingLanguage.FBD)
                {
                    uploadedCoreDataBlock.SetIECPLExpandoData("NotSupportedAfterUpload", true);
                    ProgramInformation.IncrementNotSupportedAfterUpload(ILoadConnection.OfflineTarget);
                    uploadedCoreDataBlock.SetMakeLevel(MakeLevel.BusinessLogic, true);
                }
            }

            IGeneralDataBlockSourceData gdbgs = uploadedCoreDataBlock.GetAttributeSet<IGeneralDataBlockSourceData>();

            // This step runs for every non-TRef origin, whether or not the LAD or FBD marking
            // above applied.
            if (gdbgs.OfType == BlockType.FB || gdbgs.OfType == BlockType.SFB)
            {
                InstanceDBUtil.MoveToSystemblocksFolder(origin, uploadedCoreDataBlock);
            }
        }

        /// <summary>
        /// Adds the overwrite-or-rename question for a partial upload of blocks that already exist
        /// offline; with nothing to load it adds no message.
        /// </summary>
        private void GenerateMessageForSingleBlockUpload()
        {
            if (LoadData.ObjectsToLoad.Count == 0)
            {
                return;
            }
		    var categoryLine =
		        ILoadMessageHeadline.AddCategoryLine("BL_OVERWRITE_OR_RENAME",
		                                             MessageServiceId,
		                                             "BL_OVERWRITE_OR_RENAME_CLASSIC");
            categoryLine.AddMessage(ILoadConnection.OfflineTarget, MessageServiceId,
                                    "UploadMessage_Question", null);
		}

		/// <summary>
		/// For BL_UPLOAD_TO_EMPTY_PROJECT, the status is ErrorAbort until the parent line's input
		/// is true, compared case-insensitively, or its feedback cell was confirmed with Yes. All
		/// other messages are left untouched, and true is returned either way.
		/// </summary>
		private bool OnUploadMessageAction(ILoadMessage message)
		{
			LoadMessageStatus loadStatus = LoadMessageStatus.Warning;

            if (message.MessageId == "BL_UPLOAD_TO_EMPTY_PROJECT")
            {
                loadStatus = LoadMessageStatus.ErrorAbort;
                if (message.Parent.InputValue != null && message.Parent.InputValue.ToLowerInvariant() == "true")
                {
                    loadStatus = LoadMessageStatus.OK;
                }
                else if (message.Parent.FeedbackMessageCell != null &&
                         message.Parent.FeedbackMessageCell.ConfirmationResult ==
                         ConfirmationResult.Yes)
                {
                    loadStatus = LoadMessageStatus.OK;
                }
                message.ReadyForLoad = loadStatus;
                return true;
            }
	        return true;
		}

        #endregion

        #region ICheckBeforeUpload Members

        /// <summary>
        /// Sets the password condition for complete access and then prepares ObjectsToLoad. A
        /// complete upload replaces the list with all online objects and collects offline objects
        /// to delete, unless it is a station upload. A partial upload filters the existing list and
        /// may ask the overwrite-or-rename question. The objects to delete, or null, are stored in
        /// BusinessLogicLoadInfo for IUpload.Init.
        /// </summary>
        public void CheckBeforeUpload(int id)
        {
            if (ILoadConnection == null)
            {
                return;
            }

            NameObjectCollection commandParameters = new NameObjectCollection();
            SetConditionStatus condition = SetConditionStatus.notActiveOrActive;

            // The password condition is set only when a message headline exists.
            commandParameters.Add("NeededProtectionLevel", NeededProtectionLevel.CompleteAccess);
            if (ILoadMessageHeadline!=null)
            {
               condition = LoadConditionService.SetCondition("Password", ILoadConnection, ILoadMessageHeadline, commandParameters);
            }

            ICoreObjectCollection objectsToDelete=null;
            // In case of Complete Upload
            if (m_IsCompleteUpload)
            {
				// We check only if project is empty in case of Upload Online and not in case of Upload through Station
            	if (!IsStationUpload())
				{
                	// For a station upload no objects to delete are collected, so the later Upload
                	// deletes nothing.
                	objectsToDelete = CheckIfOfflinePlcisEmpty(ILoadConnection.OfflineTarget);
				}

                LoadData.ObjectsToLoad.Clear();
                List<ICoreObject> linkedDBPlus = new List<ICoreObject>();
                List<ICoreObject> tmpObjectsToload = FindOnlineCoreObjects(ILoadConnection);

                foreach (var coreObject in tmpObjectsToload)
                {
                    IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(coreObject);

                    // Technological DBs are held back and appended at the end. TYP, VERSION, EVT
                    // and GTYP objects are dropped, and every other object is loaded in search
                    // order.
                    if (iecplObject.Blocktype == BlockClass.TECH_DB)
                    {
                        linkedDBPlus.Add(coreObject);
                    }

                    else if (!(iecplObject.Blocktype == BlockClass.TYP ||
                             iecplObject.Blocktype == BlockClass.VERSION ||
                             iecplObject.Blocktype == BlockClass.EVT ||
                             iecplObject.Blocktype == BlockClass.GTYP))
                    {
                        LoadData.ObjectsToLoad.Add(coreObject);
                    }
                }

                // Technological DBs go last, after all other blocks.
                LoadData.ObjectsToLoad.AddRange(linkedDBPlus);
            }
            else
            {
                bool singleSelection = false;
                // A copy is iterated because RemoveSomeObjectsFromLoadList and the reordering
                // change ObjectsToLoad during the loop.
                List<ICoreObject> objectsToLoad = new List<ICoreObject>(LoadData.ObjectsToLoad);
                foreach (var coreObject in objectsToLoad)
                {
                    if (!RemoveSomeObjectsFromLoadList(coreObject))
                    {
                        if (coreObject.Context.GetCommonService<ISplOnlineService>().FindOfflineObject(coreObject) != null)
                        {
                            singleSelection = true;
                        }
                        if (LoadData.ObjectsToLoad.Contains(coreObject))       // must still be!!
                        {
                            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(coreObject);
                            // Sort it again to the end of the list, required for upload S7-300 TechDBs before upload them
                            if (iecplObject.Blocktype == BlockClass.TECH_DB)
                            {
                                // From already added tech DB again to end of list.
                                LoadData.ObjectsToLoad.Remove(coreObject);
                                LoadData.ObjectsToLoad.Add(coreObject);
                            }
                        }
                    }
                }
                // The question is shown when at least one kept object already has an offline
                // counterpart.
                if (singleSelection)
                {
                    GenerateMessageForSingleBlockUpload();
                }
            }
            // For a partial upload this stores null, so IUpload.Init keeps m_ObjectsToDelete as it
            // was.
            LoadData.BusinessLogicLoadInfo = objectsToDelete;
        }

        void ICheckBeforeUpload.Dispose()
        {
        }

        /// <summary>
        /// Same argument handling as IUpload.Init, but without taking objects to delete, clearing
        /// the pairs or setting the project working context.
        /// </summary>
        void ICheckBeforeUpload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
        {
            m_LoadMessageHeadLine = loadMessageHeadline;
            m_LoadConnection = loadConnection ?? throw new ArgumentNullException("loadConnection");
            m_LoadCommand = command;
            m_MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException("messagePathFactory");
            m_ParentMessageCell = messagePathFactory.GetMessageCell(loadConnection.OfflineTarget);
            LoadData = loadData;
            m_IsCompleteUpload = IsCompleteUpload(m_LoadCommand);
        }


		#endregion

		#region Private Fields		
        
		/// <summary>
		/// Service id and message ids under which the per-block upload success and failure messages
		/// are logged.
		/// </summary>
		private const string c_LoadService_ServiceId = "Automation-DomainServices-LoadService";
		private const string c_LoadSuccessfull_ErrorId = "S7BlockSuccessfulLoaded";
		private const string c_LoadFailed_ErrorId = "NothingToUpload1";
		private const string c_NothingLoaded_ErrorId = "S7BlocksNothingLoaded";

        /// <summary>
        /// Message cell of the offline target; every upload log entry is added under it.
        /// </summary>
        private IMessageCell m_ParentMessageCell;
	    private IWorkingContext m_ProjectWorkingContext;

		private ICoreObjectCollection m_ObjectsToDelete;

		/// <summary>
		/// Pairs each online block with the offline block created from it.
		/// TransformAndCreateOfflineCoreObject fills it, the regenerate methods and
		/// PostUploadAction read it, and it is cleared in Init, PostUploadAction and Dispose.
		/// </summary>
		private readonly PEDictionary<ICoreObject, ICoreObject> m_UploadPairs = new PEDictionary<ICoreObject, ICoreObject>();
		#endregion

        #region private services
        /// <summary>
        /// Read from m_ProjectWorkingContext, which only IUpload.Init sets.
        /// </summary>
        private VELVOTROLibraryServiceInternal VELVOTROLibraryService
        {
            get
            {
                return m_ProjectWorkingContext.GetCommonService<VELVOTROLibraryServiceInternal>();
            }
        }
		#endregion

	    /// <summary>
	    /// Result list of FindOnlineCoreObjects, filled by the folder searches; IUpload.Dispose
	    /// sets it to null.
	    /// </summary>
	    private List<ICoreObject> m_UploadObjects = new List<ICoreObject>(); // Offline Folder Objekts, to be uploaded
		/// <summary>
		/// Starts as true and is overwritten by each upload Init from the command objects.
		/// </summary>
		private bool m_IsCompleteUpload = true;

        /// <summary>
        /// Describes whether CPU DBs were among the blocks to download. mixedBlocks and onlyCPUDBs
        /// add a warning line; onlyCPUDBs also suppresses delete messages in
        /// CreateLoadPreviewMessagesAndInstructions.
        /// </summary>
        private enum ListStatus
        {
            noCPUDBs = 0,
            mixedBlocks = 1,
            onlyCPUDBs = 2,
        }
    }
}
