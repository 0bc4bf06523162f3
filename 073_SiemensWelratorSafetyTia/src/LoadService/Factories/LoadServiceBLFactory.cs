using System;
using System.Collections.Generic;
using System.Management.Instrumentation;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OnlineBackupProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.UMAC;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Model.BlockClasses;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Model.BlockClasses.FBlocks;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Model.BlockClasses.SingleIdentityBlocks;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Model.BlockClasses.UdtBlock;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.PlainLinkage.TypeServices;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.LoadService.IDevelopmentOptions;
using Siemens.Welrator.Safety.Tia.LoadService.Option.Common;
using Siemens.Welrator.Safety.Tia.LoadService.Upload;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
  /// <summary>
  /// Implements the methods of ILoadServiceBLFactory
  /// </summary>
  internal class LoadServiceBLFactory : AbstractFactory, ILoadServiceBLFactory
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LoadServiceBLFactory" /> class.
    /// </summary>
    /// <param name="serviceContainer">The service container.</param>
    public LoadServiceBLFactory(IServiceContainer serviceContainer)
    : base(serviceContainer)
    {
    }

    /// <summary>
    ///  Registers all services
    /// </summary>
    protected override void RegisterServices()
    {
      // RegisterServices only maps interfaces to names or types. The Create methods resolve those
      // services again on every call.
      Register<IFailsafeBasicBlockLogic>(Dlcs.BasicFBlockHandler);
      Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
      Register<ILoadServiceHandlerFactory, LoadServiceHandlerFactory>();
      Register<IDataRegeneratorFactory, DataRegeneratorFactory>();
      Register<IBlockFactory, BlockFactory>();
      Register<IClassifier>(Dlcs.FailsafeClassifierService);
      Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
      Register<ILoadConditionService>(Dlcs.LoadConditionService);
      Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
      Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
      Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
      Register<IPasswordManager>(Dlcs.PasswordManager);
      Register<IFailsafeLogService>(Dlcs.FailsafeLogService);
      Register<IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
      Register<ISafetyModeServiceFactory>(Dlcs.SafetyModeServiceFactory);
      Register<IUploadBlockClassificationHandler>(Dlcs.UploadBlockClassificationHandler);
      Register<ICommandProcessor>(Dlcs.CommandProcessor);
      Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
      Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
      Register<ISafetyClientService>(Dlcs.SafetyClientService);
      Register<IOnlineBackupProvider>(Dlcs.OnlineBackupProvider);
      Register<ISafetyUmacAuthorization>(Dlcs.SafetyUmacAuthorizationServiceDlc);
      Register<ISafetyUmacAction>(Dlcs.SafetyUmacActionDlc);
      Register<ISWTargetResolver>(Dlcs.SWTargetResolver);
      Register<ISafetyDownloadExtension>(Dlcs.OpcUaSafetyDownloadExtension);
      Register<ILoadServiceNotifications>(Dlcs.FailsafeLoadService);
      //It might exist an implementation of ILoadManagerFeedbackSupport depending on the installed plug-in packages (for F-Plugin).
      if (IsFPluginInstalled)
      {
        // Registered only under the plug-in condition; CreateFeedbackSupport relies on the same
        // condition to decide whether to resolve this service or construct its own instance.
        Register<ILoadManagerFeedbackSupport>(Dlcs.LoadManagerFeedbackSupport);
      }
      // Registered by a literal name rather than through the Dlcs constants, so renaming that
      // service requires changing this string.
      Register<IProductExtender>("Siemens.Simatic.Safety.Common.ProductExtender");
    }

    /// <summary>
    /// Creates the instance of a SPLOnlineExtensionHandler.
    /// </summary>
    /// <returns> The instance of a SPLOnlineExtensionHandler. </returns>
    public ISPLOnlineExtensionHandler CreateSPLOnlineExtensionHandler()
    {
      return new SPLOnlineExtensionHandler(Resolve<IFailsafeObjectFactory>(), Resolve<IFOnlineDlc>());
    }

    /// <summary>
    /// Each call yields fresh transformer instances in this fixed order. The sequence is lazy, so
    /// the resolves inside run only when a caller enumerates it, and run again on every
    /// enumeration.
    /// </summary>
    private IEnumerable<IUploadTransformer> GetUploadTransformersForStationUpload()
    {
      // Resolved once and shared by all transformers yielded during one enumeration.
      IFailsafeObjectFactory factory = Resolve<IFailsafeObjectFactory>();

      yield return new CommonBlockPropertiesTransformerStationUpload(factory);
      yield return new BlockIdentityTransformer(
        factory,
        Resolve<IUploadBlockClassificationHandler>());
      yield return new SystemBlocksMover(factory);
      yield return new BlockExpandoStoragesTransformer(
        factory,
        Resolve<IInterfaceCommonFactory>().CreateUploadStorageTransferStorage(new PlainTreeStorageConverter()));
      yield return new FBlockPropertyTransformer(factory);
    }

    /// <summary>
    /// Creates the instance of the DownloadManager which expands the DownloadFactory.
    /// </summary>
    /// <returns> The instance of a download manager. </returns>
    public IDownloadManager CreateDownloadManager()
    {
      // Passes this factory so the download manager can build its helpers through the same
      // registrations. The feedback support is created per manager.
      return new DownloadManager(
      Resolve<IClassifier>(),
      Resolve<ILoadServiceHandlerFactory>(),
      Resolve<IFOnlineDlc>(),
      this,
      CreateFeedbackSupport(),
      Resolve<IProductExtender>(),
      Resolve<IFailsafeObjectFactory>(),
      Resolve<ISafetyDownloadExtension>());
    }

    /// <summary>
    /// Creates the instance of the UploadManager which expands the UploadFactory.
    /// </summary>
    /// <returns> The instance of a upload manager. </returns>
    public IUploadManager CreateUploadManager()
    {
      // Gets its own feedback support instance; on the non-plug-in path that instance is separate
      // from the one the download manager holds.
      return new UploadManager(
        this,
        Resolve<ILoadServiceHandlerFactory>(),
        Resolve<IClassifier>(),
        Resolve<IFOnlineDlc>(),
        CreateFeedbackSupport());
    }
    
    /// <summary>
    /// Creates the instance of the LoadServiceData.
    /// </summary>
    /// <param name="command">Covers the current commands that are used.</param>
    /// <param name="messagePathFactory">Used to built a MessagePath.</param>
    /// <param name="loadMessageHeadline">Represents a headline in the load message tree.</param>
    /// <param name="loadConnection">Represents the connection to the station (online) and contains the data for the offline CPU.</param>
    /// <param name="loadData">The load data (blocks and relations) which are managed by the load manager.</param>
    /// <param name="loadServiceOfflineTargetData">Represents general information about the offline target CPU.</param>
    /// <returns>The instance of the LoadServiceData.</returns>
    public ILoadServiceData CreateLoadServiceData(
      ICommand command,
      IMessagePathFactory messagePathFactory,
      ILoadMessageHeadline loadMessageHeadline,
      ILoadConnectionDecorator loadConnection,
      IFLoadData loadData,
      ILoadServiceOfflineTargetData loadServiceOfflineTargetData)
    {
      // loadServiceOfflineTargetData is the one argument that is not checked here and may reach
      // LoadServiceData as null.
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }

      if (messagePathFactory == null)
      {
        throw new ArgumentNullException("messagePathFactory");
      }

      if (loadMessageHeadline == null)
      {
        throw new ArgumentNullException("loadMessageHeadline");
      }

      if (loadConnection == null)
      {
        throw new ArgumentNullException("loadConnection");
      }

      if (loadData == null)
      {
        throw new ArgumentNullException("loadData");
      }

      // Passing this factory lets the load data build its own helpers from the same container.
      return new LoadServiceData(
        command,
        messagePathFactory,
        loadMessageHeadline,
        loadConnection,
        loadData,
        this,
        Resolve<IFailsafeBasicBlockLogic>(),
        Resolve<IFOnlineDlc>(),
        loadServiceOfflineTargetData,
        Resolve<IHwcnInfo>(),
        Resolve<ISWTargetResolver>());
    }

    /// <summary>
    /// Creates the instance of the DownloadType.
    /// </summary>
    /// <param name="loadCommand">Covers the current commands that are used.</param>
    /// <param name="loadConnection">Represents the connection to the station(online) and contains the data for the offline CPU.</param>
    /// <returns>The instance of a DownloadType.</returns>
    public IDownloadType CreateDownloadType(ICommand loadCommand, ILoadConnectionDecorator loadConnection)
    {
      return new DownloadType(loadCommand, loadConnection, Resolve<ISafetyModeServiceFactory>(), Resolve<IFOnlineDlc>(), Resolve<ISWTargetResolver>(), Resolve<IFailsafeObjectFactory>());
    }

    /// <summary>
    /// Creates the instance of the LoadConditionSetter.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of LoadConditionSetter.</returns>
    public ILoadConditionSetter CreateLoadConditionSetter(ILoadServiceData loadServiceData)
    {
      return new LoadConditionSetter(loadServiceData, this, Resolve<ILoadConditionService>());
    }

    /// <summary>
    /// Creates the instance of the SafetyModeConditionSetter.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <param name="loadMessageChecker">Represents the load message checker.</param>
    /// <param name="mainCategoryLine">Covers the information about the load message category line.</param>
    /// <returns>The instance of a SafetyModeConditionSetter.</returns>
    public SafetyModeConditionSetter CreateDeactivateSafetyModeCondition(ILoadServiceData loadServiceData, ILoadMessageChecker loadMessageChecker, ILoadMessageCategoryLine mainCategoryLine)
    {
      return new SafetyModeConditionSetter(loadServiceData, loadMessageChecker, mainCategoryLine, this, Resolve<IFOnlineDlc>(), Resolve<ISafetyModeServiceFactory>());
    }

    /// <summary>
    /// Creates the instance of the SelectiveLoadWithStopConditionSetter.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <param name="loadMessageChecker">Represents the load message checker.</param>
    /// <param name="mainCategoryLine">Covers the information about the load message category line.</param>
    /// <returns> The instance of a SelectiveLoadWithStopConditionSetter.</returns>
    public SelectiveLoadWithStopConditionSetter CreateSelectiveLoadWithStopConditionSetter(ILoadServiceData loadServiceData, ILoadMessageChecker loadMessageChecker, ILoadMessageCategoryLine mainCategoryLine)
    {
      return new SelectiveLoadWithStopConditionSetter(loadServiceData, loadMessageChecker, mainCategoryLine, this);
    }

    /// <summary>
    /// Creates the instance of the LoadMessageGenerator.
    /// </summary>
    /// <param name="loadMessageChecker">Represents the corresponding LoadMessageChecker.</param>
    /// <returns>The instance of a LoadMessageGenerator.</returns>
    public ILoadMessageGenerator CreateLoadMessageGenerator(ILoadMessageChecker loadMessageChecker)
    {
      return new LoadMessageGenerator(loadMessageChecker, Resolve<IFailsafeObjectFactory>());
    }

    /// <summary>
    /// Creates the instance of the DeleteCategory.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <param name="loadMessageGenerator">Represents the LoadMessageGenerator.</param>
    /// <returns> The instance of DeleteCategory.</returns>
    public IDeleteCategory CreateDeleteCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator)
    {
      return new DeleteCategory(loadServiceData, loadMessageGenerator, this, Resolve<IFailsafeBasicBlockLogic>());
    }

    /// <summary>
    /// Creates the instance of the DownloadBlockDefinition.
    /// </summary>
    /// <param name="objectToLoad">Represents the object that should be loaded.</param>
    /// <returns>The instance of a DownloadBlockDefinition.</returns>
    public DownloadBlockDefinition CreateDownloadBlockDefinition(ICoreObject objectToLoad)
    {
      return new DownloadBlockDefinition(objectToLoad);
    }

    /// <summary>
    /// Creates the instance of the DownloadBlockDefinition.
    /// </summary>
    /// <param name="blockType">Represents the type of block that should be loaded.</param>
    /// <param name="onlineBlockNumber">Represents the number of the online block.</param>
    /// <returns>The instance of a DownloadBlockDefinition.</returns>
    public DownloadBlockDefinition CreateDownloadBlockDefinition(BlockClass blockType, int onlineBlockNumber)
    {
      return new DownloadBlockDefinition(blockType, onlineBlockNumber);
    }

    /// <summary>
    /// Creates the instance of the OverwriteCategory.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <param name="loadMessageGenerator">Represents the LoadMessageGenerator.</param>
    /// <returns>The instance of OverwriteCategory.</returns>
    public IOverwriteCategory CreateOverwriteCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator)
    {
      return new OverwriteCategory(loadServiceData, loadMessageGenerator, this, Resolve<IFailsafeBasicBlockLogic>());
    }

    /// <summary>
    /// Creates the instance of the CrcChecker.
    /// </summary>
    /// <returns>The instance of the CrcChecker.</returns>
    public CrcChecker CreateCrcChecker()
    {
      return new CrcChecker(Resolve<IFailsafeBasicBlockLogic>());
    }

    /// <summary>
    /// Creates the instance of LoadCategory.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <param name="loadMessageGenerator">Represents the LoadMessageGenerator.</param>
    /// <returns>The instance of LoadCategory.</returns>
    public ILoadCategory CreateLoadCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator)
    {
      return new LoadCategory(loadServiceData, loadMessageGenerator, this, Resolve<IFailsafeBasicBlockLogic>());
    }

    /// <summary>
    /// Creates the instance of AllSafetyBlocksDownloadChecker.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of a AllSafetyBlocksDownloadChecker.</returns>
    public ILoadMessageChecker CreateAllSafetyBlocksDownloadChecker(ILoadServiceData loadServiceData)
    {
      return new AllSafetyBlocksDownloadChecker(
        loadServiceData,
        this,
        Resolve<IPasswordManager>(),
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFOnlineDlc>());
    }

    /// <summary>
    /// Creates an instance of an ILoadMessageChecker according to the loadDescription instance.
    /// 
    /// </summary>
    /// <param name="loadServiceData">Covers the current CPU-dependent objects that are used.</param>
    /// <param name="downloadDescription">Download description</param>
    /// <returns>The instance of a normal download checker.</returns>
    public ILoadMessageChecker CreateNormalDownloadChecker(ILoadServiceData loadServiceData, IFLoadDescription downloadDescription)
    {
      // The concrete description type decides the checker. Any description that is neither classic
      // nor Plus, including null, ends in the exception below.
      if (downloadDescription is FClassicLoadDescription)
      {
        return new NormalDownloadCheckerClassic(
          loadServiceData,
          this,
          Resolve<IPasswordManager>(),
          Resolve<IFailsafeObjectFactory>(),
          Resolve<IFOnlineDlc>());
      }

      if (downloadDescription is FPlusLoadDescription)
      {
        return new NormalDownloadCheckerPlus(
          loadServiceData,
          this,
          Resolve<IPasswordManager>(),
          Resolve<IFailsafeObjectFactory>(),
          Resolve<IFOnlineDlc>());
      }

      // With a null description the message just ends after the colon; the "is" tests above are
      // false for null.
      throw new InstanceNotFoundException("No download checker for instance: " + downloadDescription);
    }

    /// <summary>
    /// Creates an instance of an HwcnDownloadChecker.
    /// 
    /// </summary>
    /// <param name="loadServiceData">Covers the current CPU-dependent objects that are used.</param>
    /// <returns>The instance of a HwcnDownloadChecker.</returns>
    public ILoadMessageChecker CreateHwcnDownloadChecker(ILoadServiceData loadServiceData)
    {
      return new HwcnDownloadChecker(
        loadServiceData,
        this,
        Resolve<IPasswordManager>(),
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFOnlineDlc>());
    }

    /// <summary>
    /// Creates the instance of the LoadResponsibilityDeterminer.
    /// </summary>
    /// <param name="classifier">Classifier service.</param>
    /// <param name="fOnlineDlc">Represents the FOnlineDlc.</param>
    /// <returns>The instance of LoadResponsibilityDeterminer.</returns>
    public ILoadResponsibilityDeterminer CreateLoadResponsibilityDeterminer(IClassifier classifier, IFOnlineDlc fOnlineDlc)
    {
      return new LoadResponsibilityDeterminer(
        classifier,
        fOnlineDlc,
        Resolve<IFailsafeObjectFactory>());
    }

    /// <summary>
    /// Create an instance of the update in case of downloading all blocks.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of a LoadMessageUpdater.</returns>
    public LoadMessageUpdater CreateDownloadAllBlocksUpdater(ILoadServiceData loadServiceData)
    {
      return new DownloadAllBlocksUpdater(loadServiceData,
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFailsafeDevSetting>());
    }

    /// <summary>
    /// Create an instance of a LoadMessageUpdater which can remove consistent download actions.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of a LoadMessageUpdater.</returns>
    public LoadMessageUpdater CreateNoDownloadActionUpdater(ILoadServiceData loadServiceData)
    {
      return new NoDownloadActionUpdater(loadServiceData,
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFailsafeDevSetting>());
    }

    /// <summary>
    /// Create an instance of a LoadMessageUpdater which can set the consistent download action.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of a LoadMessageUpdater.</returns>
    public LoadMessageUpdater CreateConsistentDownloadUpdater(ILoadServiceData loadServiceData)
    {
      return new ConsistentDownloadUpdater(loadServiceData,
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFailsafeDevSetting>());
    }

    /// <summary>
    /// Create an instance of a LoadMessageUpdater which can set the selective download action.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of a LoadMessageUpdater.</returns>
    public LoadMessageUpdater CreateSelectiveDownloadUpdater(ILoadServiceData loadServiceData)
    {
      return new SelectiveDownloadUpdater(loadServiceData,
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFailsafeDevSetting>());
    }

    /// <summary>
    /// Creates the instance of a FailsafeLoadDescription.
    /// </summary>
    /// <param name="fLoadData">FLoadData, which contains the TreeBlocks and the corresponding objects, which are the load
    /// relevant data for the download.</param>
    /// <param name="loadConnection">Load connection for online/offline access.</param>
    /// <returns>The instance of the FailsafeLoadDescription.</returns>
    public IFLoadDescription CreateFailsafeLoadDescription(IFLoadData fLoadData, ILoadConnectionDecorator loadConnection)
    {
      // Check if the offline CPU is a classic F CPU or not
      if (IecplUtilities.IsClassicPLC(loadConnection.OfflineTarget))
      {
        // Decided only from the offline target. Every CPU that is not a classic PLC, including
        // non-F CPUs, gets the Plus description. Throws if loadConnection is null, because it is
        // dereferenced without a check.
        return new FClassicLoadDescription(fLoadData, this, Resolve<IFailsafeObjectFactory>());
      }

      // Every other CPU
      return new FPlusLoadDescription(fLoadData, this, Resolve<IFailsafeObjectFactory>());
    }

    /// <summary>
    /// Creates the instance of the FLoadData class.
    /// </summary>
    /// <param name="loadData">Contains LoadData, which are the data given to the LoadManager.</param>
    /// <param name="blocksIecplTreatedAsEqual">Contains the map of blocks, which seems to be not changed
    /// either in the IECPL(ProjectData) or in the IECP2 (DeviceConfiguration) object area.</param>
    /// <param name="blocksFTreatedAsEqual">A map of blocks, which seem not to be changed in case of F-Logic.</param>
    /// <returns>The instance of FLoadData.</returns>
    public IFLoadData CreateFLoadData(ILoadData loadData, IDictionary<uint, ICoreObject> blocksIecplTreatedAsEqual,
      IDictionary<uint, ICoreObject> blocksFTreatedAsEqual)
    {
      return new FLoadData(loadData, blocksIecplTreatedAsEqual, blocksFTreatedAsEqual);
    }

    /// <summary>
    /// Creates the instance of the MessageCategoriesCreator.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <param name="loadMessageGenerator">Represents the LoadMessageGenerator.</param>
    /// <returns>The instance of MessageCategoriesCreator.</returns>
    public IMessageCategoriesCreator CreateMessageCategoriesCreator(
      ILoadServiceData loadServiceData,
      ILoadMessageGenerator loadMessageGenerator)
    {
      return new MessageCategoriesCreator(loadServiceData, loadMessageGenerator, this);
    }

    /// <summary>
    /// Creates the instance of the load messages creator based on the target type.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of a load messages creator.</returns>
    public ILoadMessagesCreatorBase CreateLoadMessagesCreator(ILoadServiceData loadServiceData)
    {
      // Chooses the creator from the business-logic load info. Anything that is not a Plus
      // download description, including null, gets the classic creator.
      if (loadServiceData.FLoadData.LoadData.BusinessLogicLoadInfo is IPlusDownloadDescription)
      {
        return new LoadMessagesCreatorPlus(
          loadServiceData,
          this,
          Resolve<IFailsafeBasicBlockLogic>(),
          Resolve<IFailsafeObjectFactory>(),
          Resolve<IFOnlineDlc>());
      }

      return new LoadMessagesCreatorClassic(
        loadServiceData,
        this,
        Resolve<IFailsafeBasicBlockLogic>(),
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFOnlineDlc>());
    }

    /// <summary>
    /// Creates the instance of the overwrite messages creator based on the target type.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of an overwrite messages creator.</returns>
    public IOverwriteMessagesCreatorBase CreateOverwriteMessagesCreator(ILoadServiceData loadServiceData)
    {
      // Same selection rule as CreateLoadMessagesCreator, so load and overwrite messages always
      // come from the same family.
      if (loadServiceData.FLoadData.LoadData.BusinessLogicLoadInfo is IPlusDownloadDescription)
      {
        return new OverwriteMessagesCreatorPlus(
          loadServiceData,
          this,
          Resolve<IFailsafeBasicBlockLogic>(),
          Resolve<IFailsafeObjectFactory>(),
          Resolve<IFOnlineDlc>());
      }

      return new OverwriteMessagesCreatorClassic(
        loadServiceData,
        this,
        Resolve<IFailsafeBasicBlockLogic>(),
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IFOnlineDlc>());
    }

    /// <summary>
    /// Creates the instance of the delete messages creator based on the target type.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of a delete messages creator.</returns>
    /// <exception cref="System.InvalidOperationException">InvalidOperationException.</exception>
    public IDeleteMessagesCreatorBase CreateDeleteMessagesCreator(ILoadServiceData loadServiceData)
    {
      // This method decides from the offline CPU type information instead of the load info, and it
      // has no default. A CPU flagged neither Plus nor Classic throws.
      ITypeInformation cpuTypeInformation = loadServiceData.LoadServiceOfflineTargetData.CpuTypeInformation;

      // Plus is tested first, so a CPU flagged as both gets the Plus creator.
      if (cpuTypeInformation.IsPlus)
      {
        return new DeleteMessagesCreatorPlus(
          loadServiceData,
          this,
          Resolve<IFailsafeBasicBlockLogic>(),
          Resolve<IFailsafeObjectFactory>(),
          Resolve<IFOnlineDlc>());
      }

      if (cpuTypeInformation.IsClassic)
      {
        return new DeleteMessagesCreatorClassic(
          loadServiceData,
          this,
          Resolve<IFailsafeBasicBlockLogic>(),
          Resolve<IFailsafeObjectFactory>(),
          Resolve<IFOnlineDlc>());
      }

      throw new InvalidOperationException("wrong cpu");
    }

    /// <summary>
    /// Creates an instance of a <see cref="ISyncMessagesCreator"/>.
    /// </summary>
    /// <param name="loadServiceData">Covers the current commands and data that are used.</param>
    /// <returns>The instance of the sync messages creator.</returns>
    public ISyncMessagesCreator CreateSyncMessagesCreator(ILoadServiceData loadServiceData)
    {
      // Only this creator checks its argument here. The other creators pass loadServiceData on
      // unchecked, or dereference it directly.
      if (loadServiceData == null)
      {
        throw new ArgumentNullException("loadServiceData");
      }

      return new SyncMessagesCreator(loadServiceData, Resolve<IFOnlineDlc>(), Resolve<IFailsafeBasicBlockLogic>());
    }

    /// <summary>
    /// Creates an instance of <see cref="IHwccHandler"/>.
    /// </summary>
    /// <param name="downloadHandler">The download handler for a HWCC type.</param>
    /// <returns>
    /// The instance of a <see cref="IHwccHandler"/>.
    /// </returns>
    /// <exception cref="System.ArgumentException">The given downloadHandler has the wrong type.</exception>
    public IHwccHandler CreateHwccHandler(IFailsafeDownloadBase downloadHandler)
    {
      // Software and hardware downloads each get their own temporary HWCC value storage. Any other
      // handler type, or null, throws.
      if (downloadHandler is FailsafePlusSafetyDownload)
      {
        return new HwccHandler(
          new TemporarySwDownloadHwccValuesStorage(),
          Resolve<IFailsafeSignatureService>());
      }
      else if (downloadHandler is FailsafePlusSafetyHwDownload)
      {
        return new HwccHandler(new TemporaryHwDownloadHwccValuesStorage(), Resolve<IFailsafeSignatureService>());
      }
      else
      {
        throw new ArgumentException("The given downloadHandler has the wrong type.");
      }
    }

    /// <summary>
    /// Creates the instance of download handler ClassicBinaryStreamDownload.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of ClassicBinaryStreamDownload.</returns>
    public IFailsafeDownloadBase CreateClassicBinaryStreamDownload(ILoadServiceData loadServiceData)
    {
      return new ClassicBinaryStreamDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase(),
        Resolve<IHwcnInfo>(),
        Resolve<IOnlineBackupProvider>());
    }

    /// <summary>
    /// Creates the instance of download binary stream handler FailsafeClassicSoftwareDownload.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of FailsafeClassicSoftwareDownload.</returns>
    public IFailsafeDownloadBase CreateFailsafeClassicSoftwareDownload(ILoadServiceData loadServiceData)
    {
      return new FailsafeClassicSoftwareDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase(),
        Resolve<IFailsafeObjectFactory>());
    }

    /// <summary>
    /// Creates the instance of download handler FailsafeClassicHwcnDownload.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of FailsafeClassicHwcnDownload.</returns>
    public IFailsafeDownloadBase CreateFailsafeClassicHwcnDownload(ILoadServiceData loadServiceData)
    {
      return new FailsafeClassicHwcnDownload(
        loadServiceData,
        CreateDtoDownloadBase());
    }

    /// <summary>
    /// Creates the instance of download handler FailsafePlusBlocksDownload.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of FailsafePlusBlocksDownload.</returns>
    public IFailsafeDownloadBase CreateFailsafePlusBlocksDownload(ILoadServiceData loadServiceData)
    {
      // Builds a new storage transfer and attribute-transfer objects per handler. The decision
      // object is the only shared instance.
      return new FailsafePlusBlocksDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase(),
        Resolve<IFailsafeBlockIdentityStorage>(),
        Resolve<IFailsafeSignatureService>(),
        Resolve<IInterfaceCommonFactory>().CreateUploadStorageTransferStorage(new PlainTreeStorageConverter()),
        new FailsafeCompliantUdtAttributesTransfer(),
        new GlobalFioStatusBlockAttributesTransfer(Resolve<IBlockFactory>()),
        Resolve<IFailsafeDevSetting>(),
        SerialNumberLoadMessageDecision);
    }

    /// <summary>
    /// Created on first use and then shared by every download handler this factory builds, so all
    /// of them see the same decision object. The lazy creation is not synchronized.
    /// </summary>
    private ISerialNumberLoadMessageDecision m_SerialNumberLoadMessageDecision = null;
    private ISerialNumberLoadMessageDecision SerialNumberLoadMessageDecision
    {
      get
      {
        // The delegate resolves ILoadServiceNotifications per core object when it is called, not
        // when the decision is created, so each call gets the notifications for the object it is
        // given.
        return m_SerialNumberLoadMessageDecision ??
          (m_SerialNumberLoadMessageDecision = new SerialNumberLoadMessageDecision(Resolve<ICommandProcessor>(), co => Resolve<ILoadServiceNotifications>(co).DownloadServiceNotifications));
      }
    }

    /// <summary>
    /// Creates the instance of download handler FailsafePlusSafetyDownload.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of FailsafePlusSafetyDownload.</returns>
    public IFailsafeDownloadBase CreateFailsafePlusSafetyDownload(ILoadServiceData loadServiceData)
    {
      // Uses the plain coded link logic in place of the upload storage transfer that the blocks
      // download receives.
      return new FailsafePlusSafetyDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase(),
        Resolve<IFailsafeBlockIdentityStorage>(),
        Resolve<IFailsafeSignatureService>(),
        Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic(),
        Resolve<IFailsafeDevSetting>(),
        SerialNumberLoadMessageDecision);
    }

    /// <summary> 
    /// Creates the instance of download handler FailsafePlusSafetyHwDownload. 
    /// </summary> 
    /// <param name="loadServiceData">Covers all the data of the current download.</param> 
    /// <returns> The instance of FailsafePlusSafetyHwDownload.</returns> 
    public IFailsafeDownloadBase CreateFailsafePlusSafetyHwDownload(ILoadServiceData loadServiceData)
    {
      return new FailsafePlusSafetyHwDownload(
        loadServiceData,
        CreateDtoDownloadBase(),
        SerialNumberLoadMessageDecision);
    }

    /// <summary> 
    /// Creates the instance of a station upload handler PlusSafetyStationUpload.
    /// </summary> 
    /// <param name="loadServiceData">Covers all the data of the current download.</param> 
    /// <returns>The instance of PlusSafetyStationUpload.</returns> 
    public IFailsafeUploadBase CreatePlusSafetyStationUpload(ILoadServiceData loadServiceData)
    {
      return new PlusSafetyStationUpload(
        loadServiceData,
        CreateDtoDownloadBase());
    }

    /// <summary> 
    /// Creates the instance of an upload handler SinglePlusBlocksUpload. 
    /// </summary> 
    /// <param name="loadServiceData">Covers all the data of the current download.</param> 
    /// <returns> The instance of SinglePlusBlocksUpload.</returns> 
    public IFailsafeUploadBase CreateSinglePlusBlocksUpload(ILoadServiceData loadServiceData)
    {
      return new SinglePlusBlocksUpload(
        loadServiceData,
        CreateDtoDownloadBase(),
        Resolve<IBlockFactory>(),
        Resolve<IFailsafeAccessControl>());
    }

    /// <summary> 
    /// Creates the instance of a station upload handler PlusBlocksStationUpload. 
    /// </summary> 
    /// <param name="loadServiceData">Covers all the data of the current download.</param> 
    /// <returns>The new instance of PlusBlocksStationUpload.</returns> 
    public IFailsafeUploadBase CreatePlusBlocksStationUpload(ILoadServiceData loadServiceData)
    {
      // The enumerable is handed over unevaluated; the transformers are constructed only when the
      // upload enumerates it.
      return new PlusBlocksStationUpload(
        loadServiceData,
        CreateDtoDownloadBase(),
        GetUploadTransformersForStationUpload());
    }

    /// <summary>
    /// Creates the instance of an upload handler FailsafeClassicBlocksUpload.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of FailsafeClassicBlocksUpload.</returns>
    public IFailsafeUploadBase CreateFailsafeClassicBlocksUpload(ILoadServiceData loadServiceData)
    {
      return new FailsafeClassicBlocksUpload(
        loadServiceData,
        CreateDtoDownloadBase());
    }

    /// <summary> 
    /// Creates the instance of download handler FailsafePlusHwcnDownload. 
    /// </summary> 
    /// <param name="loadServiceData">Covers all the data of the current download.</param> 
    /// <returns> The instance of FailsafePlusHwcnDownload.</returns> 
    public IFailsafeDownloadBase CreateFailsafePlusHwcnDownload(ILoadServiceData loadServiceData)
    {
      return new FailsafePlusHwcnDownload(
        loadServiceData,
        CreateDtoDownloadBase());
    }

    /// <summary> 
    /// Creates the instance of download handler StandardToFailsafePlusHwcnDownload. 
    /// This serves the need for replacing a standard CPU with a F CPU of the same type 
    /// and for downloading the F configuration with this action. 
    /// In that case, we need to generate some population blocks at the beginning 
    /// and to adapt the hwcn, specific for dplus download. 
    /// </summary> 
    /// <param name="loadServiceData">Covers all the data of the current download.</param> 
    /// <returns> The instance of StandardToFailsafePlusHwcnDownload.</returns> 
    public IFailsafeDownloadBase CreateNoFailsafePlusHwcnDownload(ILoadServiceData loadServiceData)
    {
      return new StandardToFailsafePlusHwcnDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase());
    }

    /// <summary>
    /// Creates the instance of download handler StandardToFailsafeClassicHwcnDownload.
    /// This serves the need for replacing a standard CPU with a classic F of the same type
    /// and for downloading the F configuration with this action.
    /// In that case, we need to generate some population blocks at the beginning
    /// and to adapt the hwcn, specific for the classic F download.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of StandardToFailsafeClassicHwcnDownload.</returns>
    public IFailsafeDownloadBase CreateNoFailsafeClassicHwcnDownload(ILoadServiceData loadServiceData)
    {
      return new StandardToFailsafeClassicHwcnDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase());
    }

    /// <summary>
    /// Creates the instance of download handler StandardToFailsafePlusSoftwareDownload.
    /// This serves the need for replacing a standard CPU with an F CPU of the same type
    /// and for downloading the F configuration with this action.
    /// In that case, we need to generate some population blocks at the beginning
    /// and to adapt the hwcn, specific for D-Plus download.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of StandardToFailsafePlusSoftwareDownload.</returns>
    public IFailsafeDownloadBase CreateNoFailsafePlusSoftwareDownload(ILoadServiceData loadServiceData)
    {
      // Only this standard-to-F path transfers the F-compliant UDT attributes.
      return new StandardToFailsafePlusSoftwareDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase(),
        new FailsafeCompliantUdtAttributesTransfer());
    }

    /// <summary>
    /// Creates the instance of download handler StandardToFailsafeClassicSoftwareDownload.
    /// This serves the need for replacing a standard CPU with a F CPU of the same type
    /// and for downloading the F configuration with this action.
    /// In that case, we need to generate some population blocks at the beginning
    /// and to adapt the software, specific for the classic F download.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns> The instance of StandardToFailsafeClassicSoftwareDownload.</returns>
    public IFailsafeDownloadBase CreateNoFailsafeClassicSoftwareDownload(ILoadServiceData loadServiceData)
    {
      return new StandardToFailsafeClassicSoftwareDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase());
    }

    /// <summary>
    /// Creates the instance of an undefined download handler.
    /// It is used to ensure that we have no more assumptions in case of Standard CPU.
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns>The instance of UndefinedDownload.</returns>
    public IFailsafeDownloadBase CreateUndefinedDownload(ILoadServiceData loadServiceData)
    {
      return new UndefinedDownload(loadServiceData, CreateDtoSwDownloadBase(loadServiceData), CreateDtoDownloadBase());
    }

    /// <summary>
    /// Creates the instance of an undefined upload handler.
    /// It is used to ensure that we have no more assumptions in case of "Standard-CPU."
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns>The instance of UndefinedUpload.</returns>
    public IFailsafeUploadBase CreateUndefinedUpload(ILoadServiceData loadServiceData)
    {
      return new UndefinedUpload(loadServiceData, CreateDtoDownloadBase());
    }

    /// <summary>
    /// Creates the instance of the LoadServiceOfflineTargetData.
    /// </summary>
    /// <param name="offlineTarget">Represents the offline CPU.</param>
    /// <returns>The instance of the LoadServiceOfflineTargetData.</returns>
    public ILoadServiceOfflineTargetData CreateLoadServiceOfflineTargetData(ICoreObject offlineTarget)
    {
      return new LoadServiceOfflineTargetData(Resolve<IFailsafeObjectFactory>(), offlineTarget, Resolve<IConsistencyCheckService>());
    }

    #region Driven Implementation
    /// <summary>
    /// Creates PlusSdCardProhibitedUpload-class.
    /// </summary>
    /// <param name="loadServiceData">Context data.</param>
    /// <returns>The instance of PlusSdCardProhibitedUpload.</returns>
    public IFailsafeUploadBase CreatePlusSdCardProhibitedUpload(ILoadServiceData loadServiceData)
    {
      return new PlusSdCardProhibitedUpload(
        loadServiceData,
        CreateDtoDownloadBase());
    }
    #endregion

    /// <summary>
    /// Creates the instance of FailsafePlusUdtDownload
    /// </summary>
    /// <param name="loadServiceData">Context data</param>
    /// <returns>The instance of FailsafePlusUdtDownload</returns>
    public IFailsafeDownloadBase CreateFailsafePlusUdtDownload(ILoadServiceData loadServiceData)
    {
      // This UDT download takes no block identity storage and no signature service; both are
      // passed as null, unlike the block and safety downloads.
      return new FailsafePlusUdtDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase(),
        null,
        null,
        new FailsafeCompliantUdtAttributesTransfer(),
        Resolve<IFailsafeDevSetting>(),
        SerialNumberLoadMessageDecision);
    }

    /// <summary>
    /// Creates the instance of FailsafeGlobalFioStatusBlockPlusDownload.
    /// </summary>
    /// <param name="loadServiceData">Context data.</param>
    /// <returns>The instance of FailsafeGlobalFioStatusBlockPlusDownload.</returns>
    public IFailsafeDownloadBase CreateFailsafePlusGlobalFioStatusBlockDownload(ILoadServiceData loadServiceData)
    {
      return new FailsafeGlobalFioStatusBlockPlusDownload(
        loadServiceData,
        CreateDtoSwDownloadBase(loadServiceData),
        CreateDtoDownloadBase(),
        Resolve<IFailsafeBlockIdentityStorage>(),
        Resolve<IFailsafeSignatureService>(),
        new GlobalFioStatusBlockAttributesTransfer(Resolve<IBlockFactory>()),
        Resolve<IFailsafeDevSetting>(),
        SerialNumberLoadMessageDecision);
    }
    /// <summary>
    /// Creates an instance of an Upload for failsafe software unit blocks. 
    /// </summary>
    /// <param name="loadServiceData">Covers all the data of the current download.</param>
    /// <returns>An instance of SwUnitPlusBlocksStationUpload.</returns>
    public IFailsafeUploadBase CreateSwUnitPlusBlocksStationUpload(ILoadServiceData loadServiceData)
    {
      // Same transformer chain as the plain station upload. The flag marks the DTO base for the
      // safety software-unit context, and it only reaches the preview message display.
      return new SwUnitPlusBlocksStationUpload(
        loadServiceData,
        CreateDtoDownloadBase(true),
        GetUploadTransformersForStationUpload());
    }

    #region LoadManagerFeedbackSupport

    /// <summary>
    /// Returns the registered <see cref="ILoadManagerFeedbackSupport"/> if the F-plugin is installed.
    /// Else returns a dummy.
    /// </summary>
    /// <returns>
    /// An instance of <see cref="ILoadManagerFeedbackSupport"/>.
    /// </returns>
    public ILoadManagerFeedbackSupport CreateFeedbackSupport()
    {
      // Must agree with the condition used in RegisterServices: when the plug-in counts as
      // installed, the service is expected to have been registered, so a null resolve is treated
      // as a broken setup and throws rather than falling back to the local implementation.
      return IsFPluginInstalled
        ? Resolve<ILoadManagerFeedbackSupport>() ?? throw new InvalidOperationException()
        : new LoadManagerFeedbackSupport();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Read by RegisterServices before registration is complete, so it resolves
    /// IFailsafeDevSetting, which is registered earlier in that method; moving that registration
    /// below the check would change whether the feedback support gets registered.
    /// </summary>
    private bool IsFPluginInstalled
    {
      get
      {
        // Only the dispatch variant of the dev setting can report the plug-in; any other
        // implementation, or none at all, counts as "not installed".
        return Resolve<IFailsafeDevSetting>() is IFailsafeDevSettingDispatch
          && (Resolve<IFailsafeDevSetting>() as IFailsafeDevSettingDispatch).IsFPlugInInstalled;
      }
    }

    /// <summary>
    /// Builds a new DTO base, with its own download-prohibition service, on every call; nothing is
    /// cached between handlers.
    /// </summary>
    private IDtoLoadServiceBase CreateDtoDownloadBase(bool isSafetySwUnitContext=false)
    {
      var downloadProhibitionService = new OpennessDownloadProhibitionService(
        Resolve<ISafetyClientService>(),
        Resolve<IFailsafeDevSetting>(),
        OpennessStateFactoryWrapper.GetInstance());
      // Passing this factory lets the DTO base create further helpers through the same
      // registrations.
      return new DtoLoadServiceBase(
        Resolve<IFailsafeDevSetting>(),
        Resolve<IFOnlineDlc>(),
        this,
        Resolve<IFailsafeObjectFactory>(),
        Resolve<IClassifier>(),
        Resolve<ICommandProcessor>(),
        Resolve<IDataRegeneratorFactory>(),
        new LoadPreviewMessageDisplay(isSafetySwUnitContext), 
        Resolve<ISafetyUmacAuthorization>(),
        Resolve<ISafetyUmacAction>(),
        downloadProhibitionService);
    }

    /// <summary>
    /// The compile-commands adder inside depends on the offline target of the given load data, so
    /// this object is not shared between downloads to different CPUs.
    /// </summary>
    private DtoSwDownloadBase CreateDtoSwDownloadBase(ILoadServiceData loadServiceData)
    {
      return new DtoSwDownloadBase(
        Resolve<IFailsafeBasicBlockLogic>(),
        Resolve<ISafetyModeServiceFactory>(),
        Resolve<IFailsafeLogService>(),
        CreateFCompileCommandsAdder(loadServiceData)
        );
    }

    /// <summary>
    /// Throws when loadServiceData or its LoadConnection is null, because the offline target is
    /// read without a check.
    /// </summary>
    private IFCompileCommandsAdder CreateFCompileCommandsAdder(ILoadServiceData loadServiceData)
    {
      // Classic and Plus CPUs get different adders; only the classic one also needs the
      // access-control service.
      return IecplUtilitiesWrapper.GetInstance().IsClassicPLC(loadServiceData.LoadConnection.OfflineTarget)
             ? new FCompileCommandsAdderClassic(
               Resolve<IFailsafeDevSetting>(),
               Resolve<IConsistencyCheckService>(),
               Resolve<IFailsafeAccessControl>())
             : new FCompileCommandsAdderPlus(
               Resolve<IFailsafeDevSetting>(),
               Resolve<IConsistencyCheckService>());
    }
    #endregion
  }
}
