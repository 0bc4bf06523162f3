/*
 * Supplies the offline target, services and download data that loadable transformers read while
 * building a download. The constructor resolves everything once, in a fixed order: the rid service
 * before the offline model that uses it, and the offline model before the culture provider that
 * reads its target. The download timestamp is also captured once, so every consumer of this
 * context sees the same time. Many interface members return fixed values such as empty arrays,
 * zero, true or a failure result. The context owns the offline model and disposes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
  internal class LoadableTransformatorContext : 
    ILoadableTransformatorContext,
    ILoadContextWithoutOms,
    IDisposable
  {
    private readonly VelvoTroContentFactory? m_PlcContentFactory;
    private readonly IOfflineCultureProvider m_CultureProvider;
    private readonly TypeInfoAccess m_TypeInfoAccess;

    public ICoreObject OfflineTarget { get; }

    public IFRManager IfrManager { get; }

    public IMDDService? MddService { get; }

    public VelvoTroDownloadInformation PlcDownloadInformation { get; }

    public IRidService? RidService { get; set; }

    public IWorkingContext WorkingContext { get; }

    public DateTime DownloadTimestamp { get; }

    public IConfiguredTypesComparer ConfiguredTypesComparer { get; }

    public ITagService TagService { get; }

    public IOfflineModel OfflineModel { get; }

    public ISplDocumentService DocumentService { get; }

    public LoadableTransformatorContext(
      ICoreObject target,
      VelvoTroDownloadInformation plcDownloadInformation,
      IWorkingContext workingContext)
    {
      this.OfflineTarget = target ?? throw new ArgumentNullException(nameof (target));
      this.PlcDownloadInformation = plcDownloadInformation ?? throw new ArgumentNullException(nameof (plcDownloadInformation));
      this.WorkingContext = workingContext ?? throw new ArgumentNullException(nameof (workingContext));
      this.IfrManager = IFRManager.Create(workingContext);
      VELVOTROInfo? targetInfo = (VELVOTROInfo) IecplUtilities.GetTargetInfo(target);
      this.MddService = (IMDDService) targetInfo?.MDD;
      // Taken once here and reused by GetDownloadTimestamp and GetPlcContent, so all parts of one
      // download carry an identical time.
      this.DownloadTimestamp = DateTimeExtensions.EnhancedUtcNow;
      IFeatureSetProvider providerFor = ((IIecplTargetFacade) IecplUtilitiesFacade.Instance).GetPlcFeatureSetProvider(target);
      this.RidService = (IRidService) new RidServiceFactory().GetRidService(providerFor);
      // The factory is loaded by name and may be null; GetPlcContent checks for that case.
      this.m_PlcContentFactory = (VelvoTroContentFactory) this.WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory");
      ISplSwUnitPlcEntityAccess unitService = ((ICoreExtensionServiceFacade) CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitPlcEntityAccess>(target);
      // Needs RidService and the content factory already set, which is why this line follows them.
      this.OfflineModel = (IOfflineModel) new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model.OfflineModel(this.OfflineTarget, this.RidService, this.m_PlcContentFactory, unitService);
      IMDDPlusServiceDownload attributes = this.MddService.DownloadAttributes as IMDDPlusServiceDownload;
      // Reads OfflineModel.Target, so it must run after the offline model has been created.
      this.m_CultureProvider = TargetCultureProviderFactory.Create(attributes, this.WorkingContext, this.OfflineModel.Target);
      this.m_TypeInfoAccess = new TypeInfoAccess();
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposing)
        return;
      // Only the offline model is released; the other services built in the constructor are not
      // disposed here.
      this.OfflineModel?.Dispose();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }

    /// <summary>
    /// Always reports the checksum as valid; no check is performed.
    /// </summary>
    public bool IsGlobalCheckSumValid() => true;

    public void SetActionForDownloadItem(OnlineRid onlineRid)
    {
    }

    /// <summary>
    /// Cultures come from the provider built in the constructor and are converted to LCID values.
    /// </summary>
    public ushort[] GetOfflineCultureIDs() => this.m_CultureProvider.GetOfflineCultures().ToLCIDArray();

    public (IDataAccessResult result, IEnumerable<IObjectDescription> objectDescriptions) GetAllOnlineEvents() => (DataAccessResult.Failure(), (IEnumerable<IObjectDescription>) Array.Empty<IObjectDescription>());

    public byte[] GetInterfaceDescriptionForArea(string area) => Array.Empty<byte>();

    public byte[] GetLineCommentIfrForArea(string area) => Array.Empty<byte>();

    public IList GetTagListForDownload(string area) => (IList) Array.Empty<byte>();

    public int GetMemberCountOfTypeInfoObject(string typeInfoName) => 0;

    public ulong GetTimestampForArea(string area) => 0;

    /// <summary>
    /// Identification bytes are derived from both the IECPL object of the core object and the core
    /// object itself.
    /// </summary>
    public byte[] GetIdentES(ICoreObject? coreObj) => OmsPlusBlockUtilities2.GetIdentES(IecplUtilities.GetIECPLObject(coreObj), coreObj);

    public IList? GetConstantListForDownload(ICoreObject? controllerTarget) => (IList) null;

    public (IDataAccessResult result, string serialNumber) GetSerialNumber(
      BindingMode copyProtectionMode,
      IGeneralBindingData? bindingData)
    {
      // The empty string and success are the result when no copy protection applies.
      string serialNumber = string.Empty;
      IDataAccessResult success = DataAccessResult.Success();
      if (copyProtectionMode == BindingMode.None)
        return (success, serialNumber);
      // A binding assigned to a specific client yields a failure with an empty serial number.
      if (this.IsDynamicBinding(bindingData))
        success = DataAccessResult.Failure();
      else
        serialNumber = bindingData?.CopyProtectionSerialNumber.PadRight(16, ' ');
      return (success, serialNumber);
    }

    public DateTime GetDownloadTimestamp() => this.DownloadTimestamp;

    public byte[] GetPlcContent()
    {
      // When the content factory could not be loaded, no PLC content is produced and an empty
      // array is returned.
      if (this.m_PlcContentFactory == null)
        return Array.Empty<byte>();
      VelvoTroContentInfo plcContent = this.m_PlcContentFactory.CreatePlcContent(this.OfflineModel);
      // Every entity gets the same "LUM" value, the timestamp taken at construction.
      foreach (VelvoTroEntityInfo entity in plcContent.GetEntities())
        ((VelvoTroPropertyContainer) entity).SetPropertyValue<DateTime>("LUM", this.DownloadTimestamp);
      return PlcContentSerializerFactory.Instance.Create().Serialize(plcContent);
    }

    public byte[] GetTypeInfo(IIECPLObject iecplObject) => this.m_TypeInfoAccess.GetFrom(iecplObject);

    (IDataAccessResult, IAsDataMapper?) ILoadContextWithoutOms.EnsureExistsAndGetMaxCycleTimeError() => (DataAccessResult.Failure(), (IAsDataMapper) null);

    public (IDataAccessResult, IASObjectSimpleWriter?) EnsureExistsAndGetMaxCycleTimeErrorWriter() => (DataAccessResult.Failure(), (IASObjectSimpleWriter) null);

    public (IDataAccessResult result, IReadOnlyDictionary<uint, byte[]> sources) GetAllDocumentsForDownload(
      IEsSourceInfoWriter writer)
    {
      return (DataAccessResult.Failure(), (IReadOnlyDictionary<uint, byte[]>) null);
    }

    public byte[] CreateMappingTable()
    {
      IOfflineModel offlineModel = this.OfflineModel;
      // Maps each block's key rid to the rid the block is stored under; blocks whose offline
      // object cannot be found are skipped.
      Dictionary<uint, uint> dictionary = new Dictionary<uint, uint>();
      foreach (IBlockDescription allBlock in offlineModel.GetAllBlocks())
      {
        ICoreObject offlineObject = offlineModel.GetOfflineObject(allBlock.Id);
        if (offlineObject != null)
        {
          // Only Db and FbDb blocks are asked for a substitute object; every other block type goes
          // straight to the rid derived from the block.
          ICoreObject substituteObject = (allBlock.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Db ? 1 : (allBlock.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FbDb ? 1 : 0)) != 0 ? ((IGlobalRidService) this.RidService).GetDbSubstituteObject(offlineObject) : (ICoreObject) null;
          uint key;
          if (substituteObject != null)
            key = (uint) ((IGlobalRidService) this.RidService).CreateDbSubstituteRid(offlineObject, substituteObject);
          else
            key = (uint) RIdCreationHelper.CreateRidFromBlock(IecplUtilities.GetIECPLObject(offlineObject), (byte) 0, false);
          // When two blocks produce the same key, the first one enumerated keeps its value and
          // later ones are dropped.
          if (!dictionary.ContainsKey(key))
          {
            // A zero from the rid service falls back to the block description's own Id as the
            // value.
            uint u = (uint) this.RidService.GetBlockRid(substituteObject);
            dictionary.Add(key, u == 0U ? (uint) allBlock.Id : u);
          }
        }
      }
      PEArray<uint> source = new PEArray<uint>();
      // Pairs are written sorted by key as key, value, key, value; for example {5→7, 3→9} becomes
      // 3, 9, 5, 7.
      foreach (KeyValuePair<uint, uint> pair in ((IEnumerable<KeyValuePair<uint, uint>>) dictionary).OrderBy<KeyValuePair<uint, uint>, uint>((Func<KeyValuePair<uint, uint>, uint>) (b => b.Key)))
        source.AddRange((IEnumerable<uint>) new uint[2]
        {
          pair.Key,
          pair.Value
        });
      // Each uint becomes 4 bytes in BitConverter's machine byte order, so n entries give 8·n
      // bytes; the two entries above give 16 bytes.
      return ((IEnumerable<uint>) source).SelectMany<uint, byte>(new Func<uint, IEnumerable<byte>>(BitConverter.GetBytes)).ToArray<byte>();
    }

    private bool IsDynamicBinding(IGeneralBindingData? bindingData)
    {
      // No binding data, or a binding mode of None, counts as not dynamic.
      if (bindingData == null || bindingData.CopyProtectionMode == BindingMode.None)
        return false;
      // Only a serial number assigned to a specific client counts as dynamic binding.
      return bindingData != null && bindingData.CopyProtectionAssignment == AssignSerialNumber.SpecificClient;
    }
  }
}
