/*
 * Decides, one rule at a time, whether the offline project matches what is already on the PLC,
 * reading online attributes from OMS objects in the online model and offline values from core
 * objects, the tag service and IECPL objects. The block and event rules share one pattern: check
 * the arguments, return true for object kinds the rule does not cover, compare a timestamp,
 * number, flag or set of links, and on a mismatch update the download item keyed by the online
 * object's RID. These rules return the result and also write it to the out parameter.
 * CompareOBsForEventV11Compatibility reuses CompareLoadRelevant for each block bound to an event.
 * The tag-area and retain checks return only a bool and leave download items unchanged, and the
 * culture list check is handed to a provider from the load context data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using OMS = Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
  /// <summary>
  /// DiffRuleImplementation
  /// 
  /// Methods performing the diff operations of the SimaticAddressSpace to be loaded and the SimaticAddressSpace
  /// availabe on the PLC.
  /// </summary>
  internal class DiffRuleImplementation : Rule
  {
    /// <summary>
    /// Last modified attribute of the tag areas
    /// </summary>
    private const uint LModifiedAttribute = 529;

    /// <summary>
    /// Load relevant timestamp attribute of blocks and events
    /// </summary>
    private const uint LoadAttribute = 2453;

    /// <summary>
    /// Modifiable attribute of data blocks
    /// </summary>
    private const uint ModifiableAttribute = 2551;

    /// <summary>
    /// Compiler use date attribute of data blocks
    /// </summary>
    private const uint LCompilerUseDateAttribute = 2529;

    /// <summary>
    /// Block number attribute
    /// </summary>
    private const uint BlockNumberAttribute = 2521;

    /// <summary>
    /// Retain memory size attribute of the memory area
    /// </summary>
    private const uint RetainMemorySizeAttribute = 2599;

    /// <summary>
    /// Retain count attribute of the timers
    /// </summary>
    private const uint TimerRetainCountAttribute = 2626;

    /// <summary>
    /// Retain count attribute of the counters
    /// </summary>
    private const uint CounterRetainCountAttribute = 2624;

    /// <summary>
    /// Class of the controller events
    /// </summary>
    private const uint ControllerEventClass = 3744;

    /// <summary>
    /// Reference to the connection (representing the PLC)
    /// </summary>
    private readonly IOMSConnection m_PlusConnection;

    /// <summary>
    /// Constructor
    /// </summary>
    public DiffRuleImplementation(IOfflineModel offlineModel, IOnlineModel onlineModel, IPlusLoadContext loadContext, IOMSConnection connection)
      : base(offlineModel, onlineModel, loadContext)
    {
      // The connection is used only by HookCompare, which passes it to each quick-compare hook's
      // CompareBlock.
      m_PlusConnection = connection;
    }

    #region Methods

    /// <summary>
    /// Compares the tags of the specified area by retrieving the offline areas last modified time and comparing
    /// it to the areas leastmodified time in IDBMain::TAGS
    /// </summary>
    internal bool CompareTags(IPlusLoadContext context, SimaticAddressRange iqmArea)
    {

      // A null context throws here; the area is validated next, before any online access.
      if (context == null)
        throw new ArgumentNullException("context");

      // Only the I, Q, M, timer and counter areas are accepted; any other value throws instead of
      // returning false.
      if (iqmArea != SimaticAddressRange.IAddressRange && iqmArea != SimaticAddressRange.QAddressRange &&
        iqmArea != SimaticAddressRange.AMAddressRange && iqmArea != SimaticAddressRange.TAddressRange && iqmArea != SimaticAddressRange.CAddressRange)
        throw new ArgumentOutOfRangeException("iqmArea");

      OnlineRid onlineRid;
      // Each area maps to its firmware-variant online RID, whose last-modified attribute is
      // compared; for example TAddressRange reads the TimersFirmware object.
      switch (iqmArea)
      {
        case SimaticAddressRange.IAddressRange:
          onlineRid = OnlineRid.ProcessImageInputAreaFirmware;
          break;
        case SimaticAddressRange.QAddressRange:
          onlineRid = OnlineRid.ProcessImageoutputFirmware;
          break;
        case SimaticAddressRange.AMAddressRange:
          onlineRid = OnlineRid.MemoryAreaFirmware;
          break;
        case SimaticAddressRange.TAddressRange:
          onlineRid = OnlineRid.TimersFirmware;
          break;
        case SimaticAddressRange.CAddressRange:
          onlineRid = OnlineRid.CounterFirmware;
          break;
        default:
          return false;
      }

      // If the online model holds no object for that RID, the area counts as different, so false
      // is returned.
      OMS.Object onlineObject = this.OnlineModel.GetOnlineObject(onlineRid);
      if (onlineObject == null)
        return false;

      DateTime onlineTimestampAttribute = OmsPlusBlockUtilities.GetTimestampAttribute(onlineObject, LModifiedAttribute);

      DateTime offlineTimestampAttribute = new DateTime(0, DateTimeKind.Utc);

      // The offline side is the tag service's load-relevant modified time for this area of the
      // offline target.
      offlineTimestampAttribute = context.TagService.GetLoadRelevantModifiedTime(context.LoadConnection.OfflineTarget, iqmArea);
      // Offline times earlier than PLC time zero converted to engineering-system time are raised
      // to that floor, so such an offline time compares equal to an online timestamp that sits at
      // the floor.
      if (offlineTimestampAttribute < DateTimeExtensions.ConvertPLCToESTime(0))
        offlineTimestampAttribute = DateTimeExtensions.ConvertPLCToESTime(0);

      // Equality must be exact; an offline time that is later or earlier by any amount returns
      // false.
      if (offlineTimestampAttribute.AddMilliseconds(0) != onlineTimestampAttribute)
      {
        return false;
      }

      return true;

    }

    /// <summary>
    /// Compares the retain size configured offline for the M, timer or counter area with the retain
    /// size or count stored on the PLC; any other area returns true without reading anything.
    /// </summary>
    internal Boolean CheckAreaRetainMemory(IPlusLoadContext context, SimaticAddressRange iqmArea)
    {
      OMS.Aid aid;
      OnlineRid rid;
      string iqmAreaName = string.Empty;

      // These are the plain area RIDs, not the firmware variants used by CompareTags, each paired
      // with the attribute that holds its retain value.
      switch (iqmArea)
      {
        case SimaticAddressRange.AMAddressRange:
          rid = OnlineRid.MemoryArea;
          aid = new OMS.Aid(RetainMemorySizeAttribute);
          iqmAreaName = "MArea";
          break;
        case SimaticAddressRange.TAddressRange:
          rid = OnlineRid.Timers;
          aid = new OMS.Aid(TimerRetainCountAttribute);
          iqmAreaName = "S7Timers";
          break;
        case SimaticAddressRange.CAddressRange:
          rid = OnlineRid.Counter;
          aid = new OMS.Aid(CounterRetainCountAttribute);
          iqmAreaName = "S7Counters";
          break;

        default:
          return true;
      }

      // The working context comes from casting the offline target's context to IDlc; if that
      // context is not an IDlc, the cast throws InvalidCastException.
      IWorkingContext workingContext = ((IDlc)context.LoadConnection.OfflineTarget.Context).WorkingContext;

      // The tag service is loaded by name through the DLC manager rather than taken from
      // context.TagService; if the loaded object is not an ITagService, "as" yields null and the
      // check returns false.
      ITagService tagService = workingContext.DlcManager.Load(@"Siemens.Automation.DomainServices.TagService") as ITagService;
      if (null == tagService)
      {
        return false;
      }
      uint retainMemorySize = (uint)tagService.GetRetainMemorySize(context.LoadConnection.OfflineTarget, iqmArea);

      // A missing online object returns true, so no mismatch is reported, while a failed attribute
      // read just below returns false.
      OMS.Object onlineObject = this.OnlineModel.GetOnlineObject(rid);
      if (onlineObject == null)
        return true;

      OMS.Value valueResult = new OMS.Value();
      OMS.Error error = onlineObject.GetVariable(aid, valueResult);
      if (error.Failed)
        return false;

      // The online value is read as a uint for the M area and as a ushort for timers and counters,
      // then widened for comparison with the offline uint; for example, offline 16 and online
      // ushort 16 are equal and the method goes on to return true.
      switch (iqmArea)
      {
        case SimaticAddressRange.AMAddressRange:
          {
            uint onlineTagCnt = 0;

            error = valueResult.GetValue(ref onlineTagCnt);
            if (!error.Succeeded)
              return false;

            if (retainMemorySize != onlineTagCnt)
              return false;

            break;
          }
        case SimaticAddressRange.TAddressRange:
        case SimaticAddressRange.CAddressRange:
          {
            ushort onlineTagCnt = 0;

            error = valueResult.GetValue(ref onlineTagCnt);
            if (!error.Succeeded)
              return false;

            if (retainMemorySize != onlineTagCnt)
              return false;
            break;
          }
      }

      return true;
    }

    /// <summary>
    /// Compares the specified ICoreObjects
    /// </summary>
    public Boolean CompareLoadRelevant(ICoreObject offlineBlock, OMS.Object onlineBlock, out Boolean compareState)
    {
      if (offlineBlock == null)
        throw new ArgumentNullException("offlineBlock");

      if (onlineBlock == null)
        throw new ArgumentNullException("onlineBlock");

      // When the block has no general source data attribute set, the type check is skipped and the
      // timestamps are still compared.
      IGeneralBlockSourceData blockSourceDataAttributes =
      offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
      if (blockSourceDataAttributes != null)
      {
        //LOAD of time of day data block must be compared in GetInfoAFA3
        if (blockSourceDataAttributes.BlockType == BlockType.LgcSysTimeOfDay
          || blockSourceDataAttributes.BlockType == BlockType.LgcTimeOfDay
          || blockSourceDataAttributes.BlockType == BlockType.None)
        {
          // Time-of-day and untyped blocks always count as equal here.
          compareState = true;
          return compareState;
        }
      }

      // Without an IECPL object, the current UTC time stands in as the offline value, so equality
      // then depends on it matching the online stamp exactly.
      IIECPLObject offlineIECPLObject = ((IIecplNavigationFacade)IecplUtilitiesFacade.Instance).GetIECPLObject(offlineBlock);
      DateTime lastModifiedFromOfflineObject = offlineIECPLObject != null ? offlineIECPLObject.TimeStamps.LoadRelevantModified : DateTime.UtcNow;
      DateTime lastModifiedFromOnlineObject = OmsPlusBlockUtilities.GetTimestampAttribute(onlineBlock, LoadAttribute);

      // CompareTo equality is tick-exact, so any difference between offline LoadRelevantModified
      // and the online load attribute counts as a mismatch.
      compareState = lastModifiedFromOfflineObject.CompareTo(lastModifiedFromOnlineObject) == 0;
      // On a mismatch, the download item is found by converting the online RID to OnlineRid and
      // then OnlineID; it gets the load-relevant description and a redownload action.
      if (!compareState)
      {
        ((PlusLoadContextData.PlusDownloadItem)LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineBlock.RID]).m_CompareDescription = PlusDownloadCompareDescription.COMPAREDESC_BLOCK_LOADRELEVANT;
        LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineBlock.RID].Action = PlusDownloadAction.DOWNLOADACTION_REDOWNLOAD_BLOCK;
      }

      return compareState;
    }

    /// <summary>
    /// Compares the specified ICoreObjects DB-writable / DB-readable if the particlular Stepversion is correct
    /// </summary>
    public Boolean CheckDbWritDbl(ICoreObject offlineBlock, OMS.Object onlineBlock, out Boolean compareState)
    {
      if (offlineBlock == null)
        throw new ArgumentNullException("offlineBlock");

      if (onlineBlock == null)
        throw new ArgumentNullException("onlineBlock");

      IGeneralBlockSourceData blockSourceDataAttributes =
      offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
      // Only global data blocks are checked; other typed blocks pass, and a block without the
      // attribute set is checked as if it were a global DB.
      if (blockSourceDataAttributes != null)
      {
        //1.5 Abfrage IDBModifiable muss nur gemacht werden, wenn der Baustein ein Datenbaustein ist
        if (blockSourceDataAttributes.BlockType != BlockType.GlobalDB)
        {
          compareState = true;
          return compareState;
        }
      }

      bool dbModifiable = false;

      using (OMS.Value valueResult = new OMS.Value())
      {
        // If the modifiable attribute cannot be read, the result is false but the download item is
        // left unchanged.
        OMS.Error error = onlineBlock.GetVariable(new OMS.Aid(ModifiableAttribute), valueResult);
        if (error.Failed)
        {
          compareState = false;
          return compareState;
        }
        else
        {
          valueResult.GetValue(ref dbModifiable);
        }
      }

      // A DB that is not modifiable passes at once; a modifiable DB must also match the compiler
      // use date below.
      compareState = !dbModifiable;
      // The step-version description is set first and is replaced by the compiler-use-date
      // description only if the dates also differ.
      if (dbModifiable)
      {
        ((PlusLoadContextData.PlusDownloadItem)LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineBlock.RID]).m_CompareDescription = PlusDownloadCompareDescription.COMPAREDESC_BLOCK_DBWRITDBL_STEPVERSION;

        IIECPLObject offlineIecplObject = IecplUtilities.GetIECPLObject(offlineBlock);
        IIECPLTimeStamps offlineCompileTimestamp = offlineIecplObject != null ? offlineIecplObject.TimeStamps : null;
        // Without offline timestamps, the offline tick count defaults to 0.
        Int64 offlineTimeStamp = offlineCompileTimestamp != null ? offlineCompileTimestamp.CodeModified.Ticks : 0;
        Int64 onlineTimestamp = OmsPlusBlockUtilities.GetTimestampAttribute(onlineBlock, LCompilerUseDateAttribute).Ticks;

        // Both a timestamp set and equal tick counts are needed; for example, an online value of 0
        // ticks with no offline timestamps still fails because of the null check.
        compareState = offlineCompileTimestamp != null && onlineTimestamp == offlineTimeStamp;
        if (!compareState)
        {
          ((PlusLoadContextData.PlusDownloadItem)LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineBlock.RID]).m_CompareDescription = PlusDownloadCompareDescription.COMPAREDESC_BLOCK_DBWRITDBL_LCOMPILERUSEDATE;
          LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineBlock.RID].Action = PlusDownloadAction.DOWNLOADACTION_REDOWNLOAD_BLOCK;
        }
      }
      return compareState;
    }

    /// <summary>
    /// Compares the specified ICoreObjects
    /// </summary>
    public Boolean CompareBlockNumber(ICoreObject offlineBlock, OMS.Object onlineBlock, out Boolean compareState)
    {
      if (offlineBlock == null)
        throw new ArgumentNullException("offlineBlock");

      if (onlineBlock == null)
        throw new ArgumentNullException("onlineBlock");

      IGeneralBlockSourceData blockSourceDataAttributes =
      offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
      if (blockSourceDataAttributes != null)
      {
        //LOAD of time of day data block must be compared in GetInfoAFA3
        if (blockSourceDataAttributes.BlockType == BlockType.LgcSysTimeOfDay
          || blockSourceDataAttributes.BlockType == BlockType.LgcTimeOfDay
          || blockSourceDataAttributes.BlockType == BlockType.None)
        {
          compareState = true;
          return compareState;
        }
      }
      // 0xFFFF is the preset value, which GetValue is expected to overwrite with the online block
      // number.
      UInt16 blockNumberOnline = 0xFFFF;
      using (OMS.Value valueResult = new OMS.Value())
      {
        // Unlike CheckDbWritDbl, a failed read of the block number counts as equal and returns
        // true.
        OMS.Error error = onlineBlock.GetVariable(new OMS.Aid(BlockNumberAttribute), valueResult);
        if (error.Failed)
        {
          compareState = true;
          return compareState;
        }
        else
        {
          valueResult.GetValue(ref blockNumberOnline);
        }
       }



      // A block without the source data attribute set always fails here and is marked for
      // redownload; otherwise the offline Number must equal the 16-bit online number.
      compareState = blockSourceDataAttributes != null && blockSourceDataAttributes.Number == blockNumberOnline;
      if (!compareState)
      {
        ((PlusLoadContextData.PlusDownloadItem)LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineBlock.RID]).m_CompareDescription = PlusDownloadCompareDescription.COMPAREDESC_BLOCK_NUMBER;
        LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineBlock.RID].Action = PlusDownloadAction.DOWNLOADACTION_REDOWNLOAD_BLOCK;
      }

      return compareState;
    }

    /// <summary>
    /// Exectutes the compare function from IIECPLQuickCompareHook which is defined in the block types
    /// </summary>
    public Boolean HookCompare(ICoreObject offlineBlock, OMS.Object onlineBlock, out Boolean compareState)
    {
      if (offlineBlock == null)
        throw new ArgumentNullException("offlineBlock");

      if (onlineBlock == null)
        throw new ArgumentNullException("onlineBlock");

      // Starts as true, so a block for which no hook is found passes.
      compareState = true;
      IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(offlineBlock);
      IBlock blockTmp = iecplObject as IBlock;
      List<IIECPLQuickCompareHook> hookList = new List<IIECPLQuickCompareHook>();
      // The first hook comes from the compiler description service of the block's language, which
      // is only available when the IECPL object is an IBlock.
      ICompilerDescriptionService descService = blockTmp == null ? null : blockTmp.GetLanguageService(typeof(ICompilerDescriptionService)) as ICompilerDescriptionService;
      IIECPLQuickCompareHook hook = blockTmp == null || null == descService ? null : descService.GetQuickCompareHook(blockTmp);
      if (hook != null)
      {
        hookList.Add(hook);
      }

      if (blockTmp != null)
      {
        // DBs and FBs also try a hook loaded as a named DLC from the block's core object;
        // TryLoadDlc yielding null simply adds nothing.
        if (blockTmp.Blocktype == (BlockClass.DB)
          || blockTmp.Blocktype == (BlockClass.FB))
        {
          hook =
            ((IBusinessLogicObject)blockTmp).CoreObject.TryLoadDlc<IIECPLQuickCompareHook>(
              @"Siemens.Simatic.AlarmServices.LangConnector.LoadFactory");
          if (hook != null)
          {
            hookList.Add(hook);
          }
        }
      }

      // SDBs try a further hook from another named DLC; this check uses the IECPL object, not the
      // IBlock cast.
      if (iecplObject != null && iecplObject.Blocktype == BlockClass.SDB)
      {
        hook =
      ((IBusinessLogicObject)iecplObject).CoreObject.TryLoadDlc<IIECPLQuickCompareHook>(
        @"Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService");
        if (hook != null)
        {
          hookList.Add(hook);
        }
      }

      // Hooks run in the order they were added, and the first one that returns false ends the
      // loop; this rule never changes download items.
      foreach (IIECPLQuickCompareHook it in hookList)
      {
        compareState = it.CompareBlock(m_PlusConnection, onlineBlock.RID, offlineBlock);
        if (!compareState)
        {
          return compareState;
        }
      }
      return true;
    }

    /// <summary>
    /// Compares the events last modified
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
    public Boolean CompareEventLastModified(ICoreObject offlineEvent, OMS.Object onlineEvent, out Boolean compareState)
    {
      if (offlineEvent == null)
        throw new ArgumentNullException("offlineEvent");

      if (onlineEvent == null)
        throw new ArgumentNullException("onlineEvent");

      compareState = true;
      // Only offline organization block event data paired with an online object of the controller
      // event class is compared; every other pairing passes.
      if (!(offlineEvent.GetObjectType().IsTypeOf(typeof(OrganizationBlockEventData))
        && onlineEvent.ClassObject.IsClass(ControllerEventClass)))
      {
        return true;
      }

      DateTime offlinetimestamp = DateTime.UtcNow;
      // The direct cast throws InvalidCastException if the attribute set has another type, and a
      // null set makes reading LastModified throw NullReferenceException.
      IOrganizationBlockEventDataAttributes offlineEventData = (IOrganizationBlockEventDataAttributes)
      offlineEvent.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes));

      offlinetimestamp = offlineEventData.LastModified;


      // Events use the same load attribute as blocks, and a mismatch gets the same load-relevant
      // description.
      DateTime onlinetimestamp = OmsPlusBlockUtilities.GetTimestampAttribute(onlineEvent, LoadAttribute);

      compareState = offlinetimestamp.CompareTo(onlinetimestamp) == 0;
      if (!compareState)
      {
        ((PlusLoadContextData.PlusDownloadItem)LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineEvent.RID]).m_CompareDescription = PlusDownloadCompareDescription.COMPAREDESC_BLOCK_LOADRELEVANT;
        LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineEvent.RID].Action = PlusDownloadAction.DOWNLOADACTION_REDOWNLOAD_BLOCK;
      }
      return compareState;
    }

    /// <summary>
    /// Compares the events links
    /// </summary>
    public Boolean CompareEventLinks(ICoreObject offlineEvent, OMS.Object onlineEvent, out Boolean compareState)
    {
      if (offlineEvent == null)
        throw new ArgumentNullException("offlineEvent");

      if (onlineEvent == null)
        throw new ArgumentNullException("onlineEvent");

      compareState = true;
      if (!(offlineEvent.GetObjectType().IsTypeOf(typeof(OrganizationBlockEventData))
        && onlineEvent.ClassObject.IsClass(ControllerEventClass)))
      {
        return true;
      }

      // The offline blocks are the event's children through the handler relation; the collection
      // is disposed when the using block ends.
      using (ICoreObjectCollection blocks
        = offlineEvent.GetLinkedObjects(ControllerEventData.Handler,
        GetLinkedObjectsFlags.Children))
      {
        uint deltac;
        // The event's class RID picks the online link attribute to read; in each listed case the
        // link ID is two less than the class RID, for example 2059 gives 2057.
        switch ((uint)((Siemens.Welrator.PlcLanguages.Online.RidService.IGlobalRidService)LoadContext.RidService).GetEventClassRid(offlineEvent))
        {
          case 2059:
            deltac = 2057;
            break;
          case 2070:
            deltac = 2068;
            break;
          case 2024:
            deltac = 2022;
            break;
          case 2088:
            deltac = 2086;
            break;
          case 2091:
            deltac = 2089;
            break;
          case 2027:
            deltac = 2025;
            break;
          case 2062:
            deltac = 2060;
            break;
          case 2046:
            deltac = 2044;
            break;
          case 2065:
            deltac = 2063;
            break;
          case 2107:
            deltac = 2105;
            break;
          case 2110:
            deltac = 2108;
            break;
          case 2099:
            deltac = 2097;
            break;
          case 2075:
            deltac = 2073;
            break;
          case 2104:
            deltac = 2102;
            break;
          case 2056:
            deltac = 2054;
            break;
          case 2081:
            deltac = 2079;
            break;
          default:
            deltac = 0;
            break;
        }

        // Event classes not in the table pass without reading any links.
        if (deltac == 0)
        {
          compareState = true;
          return compareState;
        }

        using (OMS.Value value = new OMS.Value())
        {
          OMS.Error error;
          // If the link cannot be read, the result is false.
          error = onlineEvent.GetLink(new OMS.Aid(deltac), value);
          if (error.Failed)
          {
            compareState = false;
            return compareState;
          }

          // The number of online links must equal the number of offline bound blocks before
          // individual RIDs are matched.
          if (value.ElementCount != blocks.Count) //OnlineConditions different
          {
            compareState = false;
            return compareState;
          }

          Int32 linksFound = 0;

          // For each offline block, the online links are scanned until one carries that block's
          // RID; for example, two offline blocks with two links where only one RID matches give
          // linksFound 1, which fails.
          foreach (ICoreObject coreObject in blocks)
          {
            for (Int32 k = 0; k < value.ElementCount; ++k)
            {
              OMS.Value rid = null;
              error = value.GetValue((UInt32)k, ref rid);
              // Each element value is disposed after it is checked; a using statement on a null
              // reference is allowed and does nothing.
              using (rid)
              {
                if (error.Failed)
                {
                  compareState = false;
                  return compareState;
                }

                OMS.Rid blk = new OMS.Rid();
                error = rid.GetValue(ref blk);
                if (error.Failed)
                {
                  compareState = false;
                  return compareState;
                }

                if (blk.RID == (uint)LoadContext.RidService.GetBlockRid(coreObject))
                {
                  ++linksFound;
                  break;
                }
              }
            }
          }

          compareState = linksFound == blocks.Count;
        }

      }

      // Unlike the other rules, a link mismatch sets only the redownload action and no compare
      // description.
      if (!compareState)
        LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineEvent.RID].Action = PlusDownloadAction.DOWNLOADACTION_REDOWNLOAD_BLOCK;

      return compareState;
    }

    /// <summary>
    /// Compare OBs for V11 event compatibility
    /// </summary>
    public Boolean CompareOBsForEventV11Compatibility(ICoreObject offlineEvent, OMS.Object onlineEvent, out Boolean compareState)
    {
      if (offlineEvent == null)
        throw new ArgumentNullException("offlineEvent");

      if (onlineEvent == null)
        throw new ArgumentNullException("onlineEvent");

      compareState = true;
      if (!(offlineEvent.GetObjectType().IsTypeOf(typeof(OrganizationBlockEventData))
        && onlineEvent.ClassObject.IsClass(ControllerEventClass)))
        return true;

      using (ICoreObjectCollection boundObjColl = offlineEvent.GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.Children))
      {
        // An event with no bound blocks passes; the source marks this as the criterion for
        // compatibility mode.
        if (boundObjColl == null || boundObjColl.Count <= 0)
          return true; // Criteria for the compatibility mode

        foreach (ICoreObject ivOffBo in boundObjColl)
        {
          OnlineRid blkRid = LoadContext.RidService.GetBlockRid(ivOffBo);

          // The bound block's RID from the RID service locates its online counterpart; if there is
          // none, false is returned before the event's download item is updated.
          OMS.Object onlineBlock = OnlineModel.GetOnlineObject(blkRid);
          if (onlineBlock == null)// There is no OB to check, no compare
          {
            compareState = false;
            return false;
          }

          // CompareLoadRelevant marks the block's own download item on a mismatch, and returning
          // at once leaves the event's item unchanged.
          if (!CompareLoadRelevant(ivOffBo, onlineBlock, out compareState))
            return compareState;
        }// foreach (ICoreObject ivOffBo in boundObjColl)
      }// using (ICoreObjectCollection boundObjColl = ivOffBo....

      if (!compareState)
        LoadContext.LoadContextData.DownloadItems[(OnlineID)(OnlineRid)onlineEvent.RID].Action = PlusDownloadAction.DOWNLOADACTION_REDOWNLOAD_BLOCK;
      return compareState;
    }

    /// <summary>
    /// Compare the target culture list for programs. 
    /// </summary>
    /// <param name="context">Plus load context.</param>
    /// <param name="downloadItem">Download item.</param>
    /// <returns>True if programs target culture lists are equal, else false.</returns>
    public Boolean ComparePlcProgramChangeCultureList(IPlusLoadContext context, IPlusDownloadItem downloadItem)
    {
      if (context == null)
        throw new ArgumentNullException("context");

      if (downloadItem == null)
        throw new ArgumentNullException("downloadItem");

      // The comparison is left entirely to the culture download provider stored in the load
      // context data, whose ApplyDiffRules result is returned as is.
      ITargetCultureDownloadProvider cultureRule = context.LoadContextData.CultureDownloadProvider;

      return cultureRule.ApplyDiffRules(downloadItem);
    }


    #endregion

  }
}
