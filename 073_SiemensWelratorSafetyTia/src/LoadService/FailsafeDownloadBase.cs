namespace Siemens.Welrator.Safety.Tia.LoadService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.CommonServices;
    using Automation.DomainObject.Messages.Basics;
    using Automation.DomainServices;
    using Automation.ObjectFrame;
    using Automation.OMSPlus.Managed;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.Model.BlockModel;
    using Safety.Interface;
    using Safety.Interface.Exceptions;
    using Safety.Interface.FindID;
    using Safety.Interface.FLoadService;
    using Safety.Interface.FOM;
    using Safety.Interface.SignatureService;
    using Safety.Tia.CompilerServices;
    using Safety.Tia.LanguagePlugin.ErrorHandling;
    using Safety.Tia.OnlineService;

    /// <summary>
    /// This is the base for download behaviour and contains no specific behaviour to the download.
    /// </summary>
    internal abstract class FailsafeDownloadBase : FailsafeLoadHandlerBase, IFailsafeDownloadBase
    {
        private const string OpennessLoadForbiddenHeadlineId = "OpennessLoadForbiddenHeadlineId";
        private const string OpennessLoadForbiddenCategoryId = "OpennessLoadForbiddenCategory";
        private const string OpennessLoadForbiddenMessageId = "OpennessLoadForbiddenMessage";
        private readonly IOpennessDownloadProhibitionService m_OpennessDownloadProhibitionService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeDownloadBase" /> class.
        /// </summary>
        /// <param name="loadServiceData">The load service data.</param>
        /// <param name="dtoLoadServiceBase">The load service base data transfer object.</param>
        protected FailsafeDownloadBase(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
            : base(loadServiceData, dtoLoadServiceBase)
        {
            m_OpennessDownloadProhibitionService = dtoLoadServiceBase.OpennessDownloadProhibitionService;
            // The subscription is made in the constructor, so every later path that replaces
            // LoadServiceData must unsubscribe first, or the old description keeps a handler
            // pointing at this object.
            SubscribeForDownloadDescriptionModified();
        }

        /// <summary>
        /// Reinitialize the object with the specified load service date. This is used if a load is aborted and the same object
        /// is used again for the next load. This is for better performance.
        /// </summary>
        /// <param name="loadServiceData">The load service data.</param>
        public override void ReInitialize(ILoadServiceData loadServiceData)
        {
            // Unsubscribe before LoadServiceData is replaced; afterwards the old description could
            // no longer be reached and its event would keep calling this object.
            UnSubscribeForDownloadDescriptionModified();
            LoadServiceData = loadServiceData;
            // The condition setter holds its own reference to the load data, so it must be pointed
            // at the new data before anything subscribes again.
            LoadConditionSetter.ReInit(LoadServiceData);
            SubscribeForDownloadDescriptionModified();
        }

        /// <summary>
        /// Builds the messages for failsafe load.
        /// </summary>
        public override void BuildMessages()
        {
            // On a refresh cycle the previous callbacks and the event handler are still attached;
            // without this cleanup each refresh would add another handler and messages would be
            // reported more than once.
            if (RefreshCycleActive)
            {
                // clean up all messages before add new ones.
                LoadConditionSetter.UnregisterCallbacks();
                // Unsubscribing and subscribing again leaves exactly one handler on the
                // description, however many refreshes have run.
                UnSubscribeForDownloadDescriptionModified();
                SubscribeForDownloadDescriptionModified();
            }

            CreateLoadMessageGenerator();

            // Callbacks are registered only after the message generator exists, because they write
            // messages through it.
            LoadConditionSetter.RegisterCallbacks();
        }

        public sealed override void TryShowOpennessProhibitionMessage()
        {
            // When the prohibition service allows the download, no category or message is created,
            // so the headline is left unchanged.
            if (m_OpennessDownloadProhibitionService.IsDownloadAllowed(this))
            {
                return;
            }

            // The category is reused when it exists, so repeated calls share one line.
            var category = this.GetOrCreateOpennessLoadForbiddenCategory();

            // This guard keeps a repeated call from adding a second message and a second feedback
            // entry for the same online target.
            if (this.ContainsOpennessLoadForbiddenMessage(category))
            {
                return;
            }

            this.AddOpennessLoadForbiddenMessage(category);
            this.LogOpennessLoadForbiddenMessageToFeedbackContext();
        }

        public virtual bool PreDownloadDevice()
        {
            return true;
        }

        public sealed override void TryShowPreDownloadCheckExtensionMessage(
            IProductExtender productExtender,
            IFailsafeObjectFactory failsafeObjectFactory)
        {
            var preDownloadCheckExtensions = productExtender.Get<IPreDownloadCheckExtension>();
            // A null or empty extension list is treated the same way: no check runs.
            if (preDownloadCheckExtensions == null || !preDownloadCheckExtensions.Any())
            {
                return;
            }

            // Extensions run in the order the product extender returns them, and every one gets
            // the same load data and object factory.
            foreach (IPreDownloadCheckExtension preDownloadCheckExtension in preDownloadCheckExtensions)
            {
                preDownloadCheckExtension.PreDownloadCheck(this.LoadServiceData, failsafeObjectFactory);
            }
        }

        public virtual bool PreDownloadTarget()
        {
            return true;
        }

        public virtual bool PostDownloadCheck()
        {
            return true;
        }

        public override void Dispose()
        {
            // Dispose(true) unregisters the load callbacks; the description event is then removed
            // separately, so both are detached after disposal.
            Dispose(true);
            UnSubscribeForDownloadDescriptionModified();
        }

        public virtual bool AddBlocksToCompile(IList<NeedCompile> objectsToCompileList)
        {
            return false;
        }

        public virtual bool ExpandBlocksDownloadList(IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            return false;
        }

        public void DoPostDownloadAction()
        {
        }

        public virtual long CalculateTotalDownloadSize()
        {
            return 0L;
        }

        public virtual bool DownloadFailsafeObjects()
        {
            return true;
        }

        public virtual bool HasChangedFailsafeData()
        {
            return true;
        }

        public virtual bool TryGetChangedOnlineData(out Lazy<ChangedOnlineData> changedOnlineData)
        {
            // The base reports no changed online data, and the out value is null whenever the
            // result is false.
            changedOnlineData = null;
            return false;
        }

        public virtual void PreCheckBeforeDownload()
        {
        }

        public virtual Error CompleteDownloadBlock(
                        IClientSession clientSession,
                        Rid onlineBlock,
                        ICoreObject offlineBlock,
                        out IList<HookDownloadAction> additionalEntries,
                        IEnumerable<ILoadConnectionDecorator> loadConnections)
        {
            // A new empty list is returned, never null, so callers can enumerate it without a
            // check.
            additionalEntries = new List<HookDownloadAction>();

            return new Error();
        }

        /// <summary>
        /// IxsaLor requires asynchronous handling of <c>CardReader</c> devices. This includes both updating of the
        /// <c>CardReader</c>'s OMS snapshot and the attempt to disable the access in case of unexpected modifications.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is intended to hide the TIA side asynchrony and provides an API of a synchronous attempt
        /// instead.
        /// </para>
        /// <para>
        /// <see cref="P:IFailsafeLoadBase.IsFailsafeRelevantDownload">IFailsafeLoadBase.IsFailsafeRelevantDownload</see>
        /// must be called upfront in order to check the device in general and the cardreader state will be determined.
        /// </para>
        /// </remarks>
        /// <returns>
        ///     <see langword="false" /> if the operation failed, otherwise <see langword="true" />.
        /// </returns>
        protected bool UpdateOmsSnapshotIfCardReader()
        {
            // is the device a cardreader?
            if (this.IsCardReaderDownload())
            {
                // Only card reader downloads reach the online service; for other devices this
                // method always returns true.
                try
                {
                    // An FOnlineException is caught and turned into a load error message with a
                    // false result, so it never leaves this method.
                    this.FailsafeOnlineService.UpdateCardReaderData();
                }
                catch (FOnlineException)
                {
                    // compare failed ->show Message an do not download this device
                    SafetyCommonLoadErrorMessage();

                    // False tells the caller not to download this device.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check if the load is performing against a device that is, or contains, a card reader.
        /// </summary>
        /// <remarks>
        /// Example
        /// <code>
        /// (RB30_x, CPU_Related_CardReader, 0x40230001)
        /// (RB30_x, LED_CardReader, 0x47200001)
        /// (RB30_x, CardReader_Standard_CPU_1214F_DC_DC_DC_V1_0_7, 0x40420001)
        /// </code>
        /// </remarks>
        /// <returns>
        /// <see langword="true"/> if the load is going to big a device that contains a card reader, otherwise
        /// <see langword="false"/>.
        /// </returns>
        protected bool IsCardReaderDownload()
        {
            // A device counts as a card reader download exactly when the load connection has a
            // card reader slot.
            var slot = this.LoadServiceData.LoadConnection.CardReaderSlot;
            return slot != null;
        }

        /// <summary>
        /// This is a common failsafe specific load message.
        /// </summary>
        private void SafetyCommonLoadErrorMessage()
        {
            // The category line is created on demand, so this call works even when the error
            // category is not yet on the headline.
            LoadMessageGenerator.GenerateSpecialMessage(
                LoadServiceData.LoadConnection.OnlineTarget,
                GetLoadMessageCategoryLine(
                    LoadServiceData,
                    LoadMessageChecker,
                    "SubCategoryCommonLoadError",
                    "EsVersionWriteCategory"),
                "MessageCommonLoadError",
                new[] { LoadServiceData.LoadConnection.OfflineTargetName });

            LoadServiceData.MessagePathFactory.FeedbackContext.Log(
                "FeedbackFLoadService",
                "S7FLS_ERR_COMMON_LOAD_ERROR",
                DisplayStrategy.Text,
                null,
                null,
                ParentMessageCell);
        }

        /// <summary>
        /// Safeties the common inactive store message.
        /// </summary>
        protected void SafetyCommonInactiveStoreMessage()
        {
            ILoadMessageCategoryLine inactiveStoreCategory = GetLoadMessageCategoryLine(
                LoadServiceData,
                LoadMessageChecker,
                "SubCategoryCommonLoadError",
                "InactiveStoreCategory");

            ICoreObject onlineTarget = LoadServiceData.LoadConnection.OnlineTarget;

            // The lookup keeps the inactive store error to one message per online target, however
            // often this method is called.
            ILoadMessage message = inactiveStoreCategory.LookForMessage(
                onlineTarget,
                "Siemens.Simatic.Safety.Tia.FailsafeLoadService",
                "MessageInactiveStoreError");

            // The feedback log is written only together with a new message, so repeated calls do
            // not log again.
            if (message == null)
            {
                LoadMessageGenerator.GenerateSpecialMessage(
                    onlineTarget,
                    inactiveStoreCategory,
                    "MessageInactiveStoreError");

                LoadServiceData.MessagePathFactory.FeedbackContext.Log(
                    "FeedbackFLoadService",
                    "S7FLS_ERR_INACTIVE_STORE_ERROR",
                    DisplayStrategy.Text,
                    null,
                    null,
                    ParentMessageCell);
            }
        }

        /// <summary>
        /// Called when [download description modified]. To be overwritten by inherited classes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="S7DownloadDescriptionModifiedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnDownloadDescriptionModified(object sender, S7DownloadDescriptionModifiedEventArgs e)
        {
        }

        /// <summary>
        /// Called when [dispose].
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Generates the failsafe category line.
        /// </summary>
        protected void CreateFailsafeCategoryLine()
        {
            ILoadMessageCategoryLine failsafeProgramBlocksCategory =
                LoadServiceData.LoadMessageHeadline["failsafeProgramBlocksCategory"];

            // The category is added only when missing, so rebuilding messages reuses the existing
            // line rather than adding a duplicate.
            if (failsafeProgramBlocksCategory == null)
            {
                failsafeProgramBlocksCategory = LoadServiceData.LoadMessageHeadline.AddCategoryLine(
                    "failsafeProgramBlocksCategory",
                    "Siemens.Simatic.Safety.Tia.FailsafeLoadService",
                    LoadServiceData.DownloadType.MessageId,
                    LoadMessageChecker.CheckMessages);
            }

            MainCategoryLine = failsafeProgramBlocksCategory;
            // The failsafe program blocks category is shown collapsed each time it is set up.
            MainCategoryLine.Expanded = false;
        }

        /// <summary>
        /// Deletes the failsafe control error message.
        /// </summary>
        protected void DeleteFailsafeControlErrorMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(
                LoadServiceData.LoadConnection.OnlineTarget,
                GetLoadMessageCategoryLine(
                    LoadServiceData,
                    LoadMessageChecker,
                    "SubCategoryDeleteFailsafeControlError",
                    "DeleteFailsafeControlCategory"),
                "MessageDeleteFailsafeControlError",
                new[] { LoadServiceData.LoadConnection.OfflineTargetName });

            LoadServiceData.MessagePathFactory.FeedbackContext.Log(
                "FeedbackFLoadService",
                "S7FLS_ERR_DELETE_FAILSAFECONTROL",
                DisplayStrategy.Text,
                null,
                null,
                ParentMessageCell);
        }

        /// <summary>
        /// Creates the safety object error message.
        /// </summary>
        protected void CreateSafetyObjectErrorMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(
                LoadServiceData.LoadConnection.OnlineTarget,
                GetLoadMessageCategoryLine(
                    LoadServiceData,
                    LoadMessageChecker,
                    "SubCategoryCreateFailsafeControlError",
                    "CreateFailsafeControlCategory"),
                "MessageCreateFailsafeControlError",
                new[] { LoadServiceData.LoadConnection.OfflineTargetName });

            LoadServiceData.MessagePathFactory.FeedbackContext.Log(
                "FeedbackFLoadService",
                "S7FLS_ERR_CREATE_FAILSAFECONTROL",
                DisplayStrategy.Text,
                null,
                null,
                ParentMessageCell);
        }

        /// <summary>
        /// Failsafe plus download safety object error message.
        /// </summary>
        protected void DownloadSafetyObjectErrorMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(
                LoadServiceData.LoadConnection.OnlineTarget,
                GetLoadMessageCategoryLine(
                    LoadServiceData,
                    LoadMessageChecker,
                    "SubCategoryDownloadFailsafeControlError",
                    "DownloadFailsafeControlCategory"),
                "MessageDownloadFailsafeControlError",
                new[] { LoadServiceData.LoadConnection.OfflineTargetName });

            LoadServiceData.MessagePathFactory.FeedbackContext.Log(
                "FeedbackFLoadService",
                "S7FLS_ERR_LOAD_FAILSAFECONTROL",
                DisplayStrategy.Text,
                null,
                null,
                ParentMessageCell);
        }

        /// <summary>
        /// Shows the es version warning message.
        /// </summary>
        protected void ShowEsVersionWarningMessage()
        {
            // Checking for the category first means the warning and its feedback entry are
            // produced only once per headline.
            if (this.LoadServiceData.LoadMessageHeadline["EsVersionLoadWarningCategory"] == null)
            {
                LoadMessageGenerator.GenerateSpecialMessage(
                    LoadServiceData.LoadConnection.OnlineTarget,
                    GetLoadMessageCategoryLine(
                        LoadServiceData,
                        LoadMessageChecker,
                        "SubCategoryEsVersionLoadWarning",
                        "EsVersionLoadWarningCategory"),
                    "MessageEsVersionLoadWarning",
                    new[] { LoadServiceData.LoadConnection.OfflineTargetName });

                LoadServiceData.MessagePathFactory.FeedbackContext.Log(
                    "FeedbackFLoadService",
                    "S7FLS_WARN_LOAD_ESVERSION",
                    DisplayStrategy.Text,
                    null,
                    null,
                    ParentMessageCell);
            }
        }

        /// <summary>
        /// Gets the load message category line.
        /// </summary>
        /// <param name="loadServiceData">The load service data.</param>
        /// <param name="loadMessageChecker">The load message checker.</param>
        /// <param name="subCategoryId">The sub category id.</param>
        /// <param name="categoryName">Name of the category.</param>
        /// <returns>The found category line. A new one if it was not available yet</returns>
        public static ILoadMessageCategoryLine GetLoadMessageCategoryLine(
            ILoadServiceData loadServiceData,
            ILoadMessageChecker loadMessageChecker,
            string subCategoryId,
            string categoryName)
        {
            // This is a get-or-add: an existing line with this name is returned unchanged, and
            // subCategoryId is used only when a new line is created.
            return loadServiceData.LoadMessageHeadline[categoryName] ?? loadServiceData.LoadMessageHeadline.AddCategoryLine(
                categoryName,
                "Siemens.Simatic.Safety.Tia.FailsafeLoadService",
                subCategoryId,
                loadMessageChecker.CheckMessages);
        }

        protected sealed override void RegisterLoadSpecificCallbacks(ILoadMessageChecker loadMessageChecker)
        {
            // Sealed so that every subclass gets this one subscription and supplies only the
            // handler.
            loadMessageChecker.DownloadVariantChangedHandler +=
                LoadMessageChecker_DownloadVariantChangedHandler;
        }

        protected abstract void LoadMessageChecker_DownloadVariantChangedHandler(
            object sender,
            EventArgs e);

        protected bool IsDisableCheckFattributeSdb99Acive => this.m_FDevSetting.IsDeveloperSettingActive(
            DevelopmentSettings.S7_Tia_BenignDownloadCheckFattributeLoaded);

        private void Dispose(bool disposing)
        {
            // Only the disposing path releases anything; with false this method does nothing.
            if (!disposing)
            {
                return;
            }

            // Subclass cleanup runs before the base callbacks are removed, so it can still use
            // them.
            OnDispose();

            LoadConditionSetter.UnregisterCallbacks();
        }

        ///<summary>
        /// Subscribes the for download description modified.
        ///</summary>
        private void SubscribeForDownloadDescriptionModified()
        {
            LoadServiceData.FailsafeLoadDescription.DownloadDescriptionModified +=
                OnDownloadDescriptionModified;
        }

        ///<summary>
        /// Uns the subscribe for download description modified.
        ///</summary>
        private void UnSubscribeForDownloadDescriptionModified()
        {
            LoadServiceData.FailsafeLoadDescription.DownloadDescriptionModified -=
                OnDownloadDescriptionModified;
        }

        private ILoadMessageCategoryLine GetOrCreateOpennessLoadForbiddenCategory()
        {
            var category = this.LoadServiceData.LoadMessageHeadline[OpennessLoadForbiddenHeadlineId]
                           ?? this.LoadServiceData.LoadMessageHeadline.AddCategoryLine(
                               OpennessLoadForbiddenHeadlineId,
                               "Siemens.Simatic.Safety.Tia.FailsafeLoadService",
                               OpennessLoadForbiddenCategoryId);

            // Expanded is set to false on every call, for a new line and for an existing one
            // alike.
            category.Expanded = false;
            return category;
        }

        private bool ContainsOpennessLoadForbiddenMessage(ILoadMessageCategoryLine category)
        {
            return category.LookForMessage(
                       this.LoadServiceData.LoadConnection.OnlineTarget,
                       "Siemens.Simatic.Safety.Tia.FailsafeLoadService",
                       OpennessLoadForbiddenMessageId) != null;
        }

        private void AddOpennessLoadForbiddenMessage(ILoadMessageCategoryLine category)
        {
            category.AddMessage(
                this.LoadServiceData.LoadConnection.OnlineTarget,
                "Siemens.Simatic.Safety.Tia.FailsafeLoadService",
                OpennessLoadForbiddenMessageId);
        }

        private void LogOpennessLoadForbiddenMessageToFeedbackContext()
        {
            // Service and message ids come from the feedback map, not from literals like the other
            // feedback entries in this class.
            this.LoadServiceData.MessagePathFactory.FeedbackContext.Log(
                FeedbackMessageMap.Default.GetFeedbackServiceId(FeedbackMessage.F_OPENNESS_LOAD_FORBIDDEN),
                FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.F_OPENNESS_LOAD_FORBIDDEN),
                DisplayStrategy.Text,
                new MessageCellParameters((ILocationNavigator)null),
                null,
                this.ParentMessageCell);
        }
    }
}
