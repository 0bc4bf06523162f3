/*
 * Creates the parts a load is assembled from: load data and its description, condition setters,
 * message checkers, generators, updaters, categories and message creators, plus one download or
 * upload handler per load kind. Most creators need an ILoadServiceData, which
 * CreateLoadServiceData builds from the command, connection, headline, F load data and offline
 * target data, and those last two have creators here as well. Handlers come back only as
 * IFailsafeDownloadBase or IFailsafeUploadBase, so the caller picks the load kind by choosing the
 * creator.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    internal interface ILoadServiceBLFactory
    {
        /// <summary>
        /// The handler's BlocksIecplTreatedAsEqual and BlocksFTreatedAsEqual dictionaries have the
        /// same types as the two dictionaries that CreateFLoadData takes.
        /// </summary>
        ISPLOnlineExtensionHandler CreateSPLOnlineExtensionHandler();

        IDownloadManager CreateDownloadManager();

        IUploadManager CreateUploadManager();

        /// <summary>
        /// The IFLoadData and ILoadServiceOfflineTargetData arguments can come from CreateFLoadData
        /// and CreateLoadServiceOfflineTargetData.
        /// </summary>
        ILoadServiceData CreateLoadServiceData(ICommand command,
            IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, IFLoadData loadData,
            ILoadServiceOfflineTargetData loadServiceOfflineTargetData);

        /// <summary>
        /// Needs only the command and the connection, so a download type can exist before any load
        /// service data does.
        /// </summary>
        IDownloadType CreateDownloadType(ICommand loadCommand, ILoadConnectionDecorator loadConnection);
        ILoadConditionSetter CreateLoadConditionSetter(ILoadServiceData loadServiceData);

        /// <summary>
        /// Returns a concrete class. It takes the same checker and main category line as
        /// ILoadConditionSetter.CreateInactiveSafetyModeMessages.
        /// </summary>
        SafetyModeConditionSetter CreateDeactivateSafetyModeCondition(
            ILoadServiceData loadServiceData, ILoadMessageChecker loadMessageChecker, ILoadMessageCategoryLine mainCategoryLine);

        /// <summary>
        /// Takes the same arguments as
        /// ILoadConditionSetter.CreateInactiveSelectiveLoadInStopMessage and also returns a
        /// concrete class.
        /// </summary>
        SelectiveLoadWithStopConditionSetter CreateSelectiveLoadWithStopConditionSetter(
            ILoadServiceData loadServiceData, ILoadMessageChecker loadMessageChecker, ILoadMessageCategoryLine mainCategoryLine);

        /// <summary>
        /// The generator made here is the argument that the delete, overwrite and load category
        /// creators and CreateMessageCategoriesCreator take, so a checker is needed first.
        /// </summary>
        ILoadMessageGenerator CreateLoadMessageGenerator(ILoadMessageChecker loadMessageChecker);
        IDeleteCategory CreateDeleteCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator);

        DownloadBlockDefinition CreateDownloadBlockDefinition(ICoreObject objectToLoad);
        /// <summary>
        /// The second overload builds the definition from a block class and an online block number
        /// instead of an offline object.
        /// </summary>
        DownloadBlockDefinition CreateDownloadBlockDefinition(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int onlineBlockNumber);

        IOverwriteCategory CreateOverwriteCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator);

        CrcChecker CreateCrcChecker();

        ILoadCategory CreateLoadCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator);

        ILoadMessageChecker CreateAllSafetyBlocksDownloadChecker(ILoadServiceData loadServiceData);
        /// <summary>
        /// Unlike the other two checkers, this one also needs an IFLoadDescription, which
        /// CreateFailsafeLoadDescription can supply.
        /// </summary>
        ILoadMessageChecker CreateNormalDownloadChecker(ILoadServiceData loadServiceData, IFLoadDescription downloadDescription);
        ILoadMessageChecker CreateHwcnDownloadChecker(ILoadServiceData loadServiceData);

        /// <summary>
        /// Works from a classifier and an IFOnlineDlc rather than from load service data. Its
        /// determiner returns a LoadResponsibilityReason.
        /// </summary>
        ILoadResponsibilityDeterminer CreateLoadResponsibilityDeterminer(IClassifier classifier, Interface.IFOnlineDlc fOnlineDlc);

        /// <summary>
        /// These four creators return the same concrete updater type, and the method chosen decides
        /// which update behaviour the caller gets.
        /// </summary>
        LoadMessageUpdater CreateDownloadAllBlocksUpdater(ILoadServiceData loadServiceData);
        LoadMessageUpdater CreateNoDownloadActionUpdater(ILoadServiceData loadServiceData);
        LoadMessageUpdater CreateConsistentDownloadUpdater(ILoadServiceData loadServiceData);
        LoadMessageUpdater CreateSelectiveDownloadUpdater(ILoadServiceData loadServiceData);

        IFLoadDescription CreateFailsafeLoadDescription(IFLoadData fLoadData, ILoadConnectionDecorator loadConnection);

        /// <summary>
        /// Wraps a plain ILoadData together with the two dictionaries, which are keyed by uint.
        /// </summary>
        IFLoadData CreateFLoadData(
            ILoadData loadData, IDictionary<uint, ICoreObject> blocksIecplTreatedAsEqual,
            IDictionary<uint, ICoreObject> blocksFTreatedAsEqual);

        IMessageCategoriesCreator CreateMessageCategoriesCreator(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator);
        ILoadMessagesCreatorBase CreateLoadMessagesCreator(ILoadServiceData loadServiceData);
        IOverwriteMessagesCreatorBase CreateOverwriteMessagesCreator(ILoadServiceData loadServiceData);
        IDeleteMessagesCreatorBase CreateDeleteMessagesCreator(ILoadServiceData loadServiceData);
        ISyncMessagesCreator CreateSyncMessagesCreator(ILoadServiceData loadServiceData);

        /// <summary>
        /// Built from an existing download handler, so a download handler must be created before
        /// its HWCC handler.
        /// </summary>
        IHwccHandler CreateHwccHandler(IFailsafeDownloadBase downloadHandler);

        IFailsafeDownloadBase CreateClassicBinaryStreamDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateFailsafeClassicSoftwareDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateFailsafeClassicHwcnDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateFailsafePlusBlocksDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateFailsafePlusSafetyDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateFailsafePlusSafetyHwDownload(ILoadServiceData loadServiceData);

        IFailsafeUploadBase CreatePlusSafetyStationUpload(ILoadServiceData loadServiceData);

        IFailsafeUploadBase CreateSinglePlusBlocksUpload(ILoadServiceData loadServiceData);


        IFailsafeUploadBase CreatePlusBlocksStationUpload(ILoadServiceData loadServiceData);

        IFailsafeUploadBase CreateFailsafeClassicBlocksUpload(ILoadServiceData loadServiceData);

        IFailsafeUploadBase CreatePlusSdCardProhibitedUpload(ILoadServiceData loadServiceData);


        IFailsafeDownloadBase CreateFailsafePlusHwcnDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateNoFailsafePlusHwcnDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateNoFailsafeClassicHwcnDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateNoFailsafePlusSoftwareDownload(ILoadServiceData loadServiceData);
        IFailsafeDownloadBase CreateNoFailsafeClassicSoftwareDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateFailsafePlusUdtDownload(ILoadServiceData loadServiceData);

        IFailsafeDownloadBase CreateFailsafePlusGlobalFioStatusBlockDownload(ILoadServiceData loadServiceData);
        /// <summary>
        /// The undefined download and upload creators give handlers that keep the same base types
        /// as every other kind.
        /// </summary>
        IFailsafeDownloadBase CreateUndefinedDownload(ILoadServiceData loadServiceData);
        IFailsafeUploadBase CreateUndefinedUpload(ILoadServiceData loadServiceData);

        /// <summary>
        /// The offline target data comes only from the offline target object and does not need load
        /// service data.
        /// </summary>
        ILoadServiceOfflineTargetData CreateLoadServiceOfflineTargetData(ICoreObject offlineTarget);

        IFailsafeUploadBase CreateSwUnitPlusBlocksStationUpload(ILoadServiceData loadServiceData);

        ILoadManagerFeedbackSupport CreateFeedbackSupport();
    }
}
