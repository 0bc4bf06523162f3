/*
 * Shared base for failsafe load handlers. The constructor copies its dependencies from the
 * load-service DTO, builds a load condition setter and then picks a load message checker for the
 * handler and download type. Subclasses supply message building, reinitialization, disposal and
 * the checker callbacks. The refresh-cycle flag lives in one static settings object shared by all
 * handlers.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using System;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal abstract class FailsafeLoadHandlerBase : IFailsafeLoadBase, IDisposable
  {
    /// <summary>
    /// Static, so a RefreshCycleActive value set through any handler is seen by every handler.
    /// </summary>
    private static readonly ILoadSettings s_LoadSettings = (ILoadSettings) new LoadSettings();
    private Interface.IFailsafeOnlineService m_FailsafeOnlineService;
    protected readonly IFailsafeDevSetting m_FDevSetting;
    protected readonly ILoadServiceBLFactory m_DownloadServiceBlFactory;
    protected readonly IFOnlineDlc m_FOnlineDlc;
    protected readonly IFailsafeObjectFactory m_FObjectFactory;
    protected readonly IClassifier m_Classifier;
    protected readonly ISafetyUmacAuthorization m_UmacAuthorization;
    protected readonly ISafetyUmacAction m_UmacAction;

    /// <summary>
    /// Yields null when the offline target does not implement IBrowsable, and ParentMessageCell
    /// passes that value straight to GetMessageCell.
    /// </summary>
    private IBrowsable BrowsableOfflineTarget => this.LoadServiceData.LoadConnection.OfflineTarget as IBrowsable;

    protected bool IsFccConfigNullingActive => this.m_FDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FccConfigNulling);

    protected IMessageCell ParentMessageCell => this.LoadServiceData.MessagePathFactory.GetMessageCell(this.BrowsableOfflineTarget);

    protected ILoadMessageChecker LoadMessageChecker { get; private set; }

    protected ILoadMessageGenerator LoadMessageGenerator { get; private set; }

    /// <summary>
    /// Not cached: each read calls SetFailsafeOnlineService again, which may throw
    /// InvalidOperationException. It returns the service for the current LoadConnection, so
    /// replacing LoadServiceData takes effect on the next read.
    /// </summary>
    protected IFailsafeOnlineService FailsafeOnlineService
    {
      get
      {
        this.SetFailsafeOnlineService();
        return this.m_FailsafeOnlineService;
      }
    }

    protected ILoadMessageCategoryLine MainCategoryLine { get; set; }

    protected ILoadConditionSetter LoadConditionSetter { get; }

    public ILoadServiceData LoadServiceData { get; set; }

    public virtual bool IsOpennessDownloadAllowed => false;

    public virtual void TryShowOpennessProhibitionMessage()
    {
    }

    public virtual void TryShowPreDownloadCheckExtensionMessage(
      IProductExtender productExtender,
      IFailsafeObjectFactory failsafeObjectFactory)
    {
    }

    protected LoadPreviewMessageDisplay LoadPreviewMessageDisplay { get; }

    public static bool RefreshCycleActive
    {
      get => FailsafeLoadHandlerBase.s_LoadSettings.RefreshCycleActive;
      set => FailsafeLoadHandlerBase.s_LoadSettings.RefreshCycleActive = value;
    }

    protected FailsafeLoadHandlerBase(
      ILoadServiceData loadServiceData,
      IDtoLoadServiceBase dtoLoadServiceBase)
    {
      this.m_FDevSetting = dtoLoadServiceBase.FDevSetting;
      this.m_DownloadServiceBlFactory = dtoLoadServiceBase.LoadServiceBlFactory;
      this.m_FOnlineDlc = dtoLoadServiceBase.FOnlineDlc;
      this.m_FObjectFactory = dtoLoadServiceBase.FObjectFactory;
      this.m_Classifier = dtoLoadServiceBase.Classifier;
      // LoadServiceData must be set before the condition setter and the checker are created,
      // because both factory calls read it.
      this.LoadServiceData = loadServiceData;
      this.LoadConditionSetter = this.m_DownloadServiceBlFactory.CreateLoadConditionSetter(this.LoadServiceData);
      this.LoadPreviewMessageDisplay = dtoLoadServiceBase.LoadPreviewMessageDisplay;
      this.m_UmacAuthorization = dtoLoadServiceBase.UmacAuthorization;
      this.m_UmacAction = dtoLoadServiceBase.UmacAction;
      // CreateLoadMessageChecker calls the abstract RegisterLoadSpecificCallbacks, so an override
      // runs before the derived constructor body and cannot rely on fields that constructor
      // assigns.
      this.CreateLoadMessageChecker();
    }

    /// <summary>
    /// Needs LoadMessageChecker to exist already; the base constructor ensures this before any
    /// derived code runs.
    /// </summary>
    protected void CreateLoadMessageGenerator() => this.LoadMessageGenerator = this.m_DownloadServiceBlFactory.CreateLoadMessageGenerator(this.LoadMessageChecker);

    public abstract void ReInitialize(ILoadServiceData loadServiceData);

    public abstract void BuildMessages();

    protected abstract void RegisterLoadSpecificCallbacks(ILoadMessageChecker loadMessageChecker);

    public abstract void Dispose();

    private void SetFailsafeOnlineService()
    {
      // Reuses or creates a failsafe connection for the current load connection. A failure ends in
      // InvalidOperationException rather than a null service.
      if (!this.m_FOnlineDlc.TryGetOrCreateLoadConnection(this.LoadServiceData.LoadConnection, out IFailsafeConnection connection))
        throw new InvalidOperationException("Cannot create a failsafe load connection.");
      this.m_FailsafeOnlineService = this.m_FOnlineDlc.GetOrCreateFailsafeOnlineService(connection);
    }

    private void CreateLoadMessageChecker()
    {
      // A hardware download handler always gets the HWCN checker, even when DownloadAllBlocks is
      // set. Other handlers get the all-blocks checker for all-blocks downloads and otherwise the
      // normal checker built with the failsafe load description.
      if (this is IFailsafeSafetyHwDownload)
        this.LoadMessageChecker = this.m_DownloadServiceBlFactory.CreateHwcnDownloadChecker(this.LoadServiceData);
      else if (this.LoadServiceData.DownloadType.DownloadAllBlocks)
        this.LoadMessageChecker = this.m_DownloadServiceBlFactory.CreateAllSafetyBlocksDownloadChecker(this.LoadServiceData);
      else
        this.LoadMessageChecker = this.m_DownloadServiceBlFactory.CreateNormalDownloadChecker(this.LoadServiceData, this.LoadServiceData.FailsafeLoadDescription);
      this.RegisterLoadSpecificCallbacks(this.LoadMessageChecker);
    }
  }
}
