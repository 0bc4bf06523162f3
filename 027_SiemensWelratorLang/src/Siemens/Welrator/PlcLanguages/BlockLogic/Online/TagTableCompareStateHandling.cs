using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataBlockLogic.DataBlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.ControllerTargets;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
  /// <summary>
  /// This class handles the comparison state of the offline content to the online content for Siemens.Automation.DomainServices.TagTable objects
  /// </summary>
  internal sealed class TagTableCompareStateHandling
  {
    private readonly ICoreObject m_ControllerTargetOffline;
    private readonly ICoreObject m_ControllerTargetOnline;
    private readonly ISplOnlineService m_OnlineService;
    private readonly ISplTagService m_OnlineTagService;
    private readonly ISplTagService m_OfflineTagService;
    private readonly IWorkingContext m_WorkingContextOffline;
    private readonly List<SimaticAddressRange> m_SupportedAddressRanges;
    private readonly bool m_ConstantsSupported;

    private IDictionary<SimaticAddressRange, DateTime> m_LastCompareStateOnlineTimestamps;
    private DateTime m_LastCompareStateOnlineConstantTimeStamp;

    private IIECPLCompareManager m_IECPLCompareManager;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="controllerTargetOffline"> The related controller target offline </param>
    /// <param name="controllerTargetOnline"> the related controller target online </param>
    /// <param name="supportedAddressRanges"> List of supported SimaticAddressRange </param>
    /// <param name="constantsSupported"> flag if constants are supported by the current target </param>
    public TagTableCompareStateHandling(ICoreObject controllerTargetOffline, ICoreObject controllerTargetOnline, List<SimaticAddressRange> supportedAddressRanges, bool constantsSupported)
    {
      m_ControllerTargetOffline = controllerTargetOffline;
      m_ControllerTargetOnline = controllerTargetOnline; 
      m_SupportedAddressRanges = supportedAddressRanges;
      m_ConstantsSupported = constantsSupported;
      m_WorkingContextOffline = (m_ControllerTargetOffline as IWorkingContextProvider)?.WorkingContext;
      m_OnlineService = (ISplOnlineService)(m_WorkingContextOffline.DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider)
                         ?.GetService(typeof(ISplOnlineService));
      m_IECPLCompareManager = (IIECPLCompareManager)m_WorkingContextOffline.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.BlockCompare.IECPLCompareManager");
      m_OfflineTagService = (ISplTagService)m_ControllerTargetOffline.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
      m_OnlineTagService = (ISplTagService)m_ControllerTargetOnline.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
    }

    /// <summary>
    /// sets cached information so that a comparison only happens in the dirty case
    /// </summary>
    /// <param name="onlineTimestamps">Dictionary with the rejected AddressRange with the time stamps of the last compare</param>
    /// <param name="onlineConstantTimeStamp">Time Stamp of the online constants in the last compare</param>
    internal void CacheOnlineInformation(IDictionary<SimaticAddressRange, DateTime> onlineTimestamps, DateTime onlineConstantTimeStamp)
    {
      m_LastCompareStateOnlineTimestamps = onlineTimestamps;
      m_LastCompareStateOnlineConstantTimeStamp = onlineConstantTimeStamp;
    }

    /// <summary>
    /// Implements the calculation of the compare state for tag tables (for all connection modes)
    /// </summary>
    /// <param name="offlineBaseUnitData">The offline base unit for which the compare state should be calculated</param>
    /// <param name="plcContentRelevantPlcComparer">util class for PlcContent comparison</param>
    /// <returns>The calculated compare state</returns>
    internal OnlineCompareState GetCompareState(ICoreObject offlineBaseUnitData, VelvoTroContentRelevantPlcComparer plcContentRelevantPlcComparer)
    {
      return GetOnlineCompareState(offlineBaseUnitData, plcContentRelevantPlcComparer);
    }

    /// <summary>
    /// Implements the calculation of the compare state for tag tables (Controller Target Online)
    /// </summary>
    /// <param name="offlineBaseUnitData">The offline baseUnitData</param>
    /// <param name="plcContentRelevantPlcComparer">util class for PlcContent comparison</param>
    /// <returns>The calculated compare state of the last action</returns>
    private OnlineCompareState GetOnlineCompareState(ICoreObject offlineBaseUnitData, VelvoTroContentRelevantPlcComparer plcContentRelevantPlcComparer)
    {
      // Tag tables are compared directly only where the device supports this; if that comparison
      // has no answer (null, meaning no tag tables are on the device), the cached timestamp
      // comparison below decides instead.
      if ((offlineBaseUnitData.GetTargetInfo() as VELVOTROInfo).GetFeatureSet<IExternalFeatureSet>().IsOnlineTagTableSupported)
      {
        bool? tagTableEqual = AreTagTablesOnlineOfflineEqual(offlineBaseUnitData, plcContentRelevantPlcComparer);
        if (tagTableEqual != null)
          return tagTableEqual.Value ? OnlineCompareState.Identical : OnlineCompareState.ChangedOffline;
      }

      IDictionary<SimaticAddressRange, DateTime> actAddressRangeModifiedTimes = GetLoadRelevantModifiedTimesFromOfflineProject();
      // Without a cached snapshot the state is unknown, so it counts as changed. A differing count
      // also means changed, and it guards the lookup below, since a cached range missing from the
      // current set would throw KeyNotFoundException.
      if ((m_LastCompareStateOnlineTimestamps == null) || (actAddressRangeModifiedTimes.Count != m_LastCompareStateOnlineTimestamps.Count))
        return OnlineCompareState.ChangedOffline;

      // all address ranges have to be checked if the are changed
      foreach (SimaticAddressRange actAddressRange in m_LastCompareStateOnlineTimestamps.Keys)
      {
        // Every cached range must exist in the current dictionary here; the equal count alone does
        // not prove the key sets match.
        if (actAddressRangeModifiedTimes[actAddressRange] != m_LastCompareStateOnlineTimestamps[actAddressRange])
          return OnlineCompareState.ChangedOffline;
      }
      // check the constant ts
      if (m_ConstantsSupported)
      {
        // Constants carry their own timestamp apart from the address ranges, so an edit to a
        // constant alone must still mark the tag tables as changed.
        DateTime constantTimeStamp = GetConstantsLoadRelevantModifiedTime();
        if (constantTimeStamp != m_LastCompareStateOnlineConstantTimeStamp)
        {
          return OnlineCompareState.ChangedOffline;
        }
      }
      // Identical only when every range timestamp and, where supported, the constants timestamp
      // equal the cached values exactly.
      return OnlineCompareState.Identical;
    }

    /// <summary>
    /// checks for all tagTables in online if there is an offline tagTable with equal content.
    /// it is required that the count of tagTables is equal in online and offline. this is necessary because sometimees not all tagTagTables are downloaded because of memory limitation.
    /// </summary>
    /// <param name="offlineUnit">offlineProject</param>
    /// <param name="plcContentRelevantPlcComparer">util class for PlcContent comparison</param>
    /// <returns>
    /// <c>true</c> if successful
    /// <c>false</c> if tagtable can not read from online, a tagtable differs or the tagtable count is not equal in online and offline
    /// <c>null</c> if no tagtables were transferred to online
    /// </returns>
    private bool? AreTagTablesOnlineOfflineEqual(ICoreObject offlineUnit, VelvoTroContentRelevantPlcComparer plcContentRelevantPlcComparer)
    {
      bool? retValue = null;
      // If the device has no counterpart object, the tag tables cannot be read online, so the
      // result is "not equal" and not the null fallback.
      ICoreObject onlineProject = m_OnlineService.FindOnlineObject(offlineUnit);
      if (onlineProject == null)
        return false;

      ICollection<ICoreObject> onlineTagTables = m_OnlineTagService.GetTagTables(onlineProject);

      // verify if there were tag tables transferred
      if (onlineTagTables.Count == 0)
        return null;

      retValue = true;

      //check if all online tagTables are in offline and equal
      ICollection<ICoreObject> offlineTagTables = m_OfflineTagService.GetTagTables(offlineUnit);
      // The loop keeps going after the first mismatch, so every online table is still looked up
      // and compared.
      foreach (ICoreObject onlineTagTable in onlineTagTables)
      {
        ICoreObject offlineTagTable = m_OnlineService.FindOfflineObject(onlineTagTable);
        if (offlineTagTable == null || !m_IECPLCompareManager.Compare(offlineTagTable, null, plcContentRelevantPlcComparer).IsEqual)
        {
          retValue = false;
        }
      }
      //it is required that the count of tagTables is equal in online and offline. this is necessary because sometimes not all tagTagTables are downloaded because of memory limitation
      return onlineTagTables.Count == offlineTagTables.Count ? retValue : false;
    }

    /// <summary>
    /// Gets for all requested controller relevant TagTable Address Ranges the doLoadRelevantModifiedTime Information from offline.
    /// </summary>
    /// <returns> Dictionary with key SimaticAddressRange and value LoadRelevantModifiedTIme</returns>
    private IDictionary<SimaticAddressRange, DateTime> GetLoadRelevantModifiedTimesFromOfflineProject()
    {
      // Stays empty when no tag service is available, for example in a detached context; the
      // caller then finds a count mismatch with the cache and reports a change.
      IDictionary<SimaticAddressRange, DateTime> actAddressRangeModifiedTimes = new Dictionary<SimaticAddressRange, DateTime>(m_SupportedAddressRanges.Count);
      ITagService tagService = m_WorkingContextOffline != null && !m_WorkingContextOffline.IsDetached ? (ITagService)m_WorkingContextOffline.DlcManager.Load("Siemens.Automation.DomainServices.TagService") : null;

      if (tagService != null)
      {
        foreach (SimaticAddressRange supportedAddressRange in m_SupportedAddressRanges)
        {
          //get the member of the requested addressRange
          actAddressRangeModifiedTimes.Add(supportedAddressRange, GetLoadRelevantModifiedTime(supportedAddressRange, tagService));
        }
      }
      return actAddressRangeModifiedTimes;

    }

    /// <summary>
    /// Gets the respective timeStamp for the given SimaticAddressRange
    /// </summary>
    /// <param name="addrRange">The addressRange</param>
    /// <returns>last change time stamp</returns>
    private DateTime GetLoadRelevantModifiedTime(SimaticAddressRange addrRange, ITagService tagService)
    {
      // Only ranges the target supports are valid keys; any other range throws instead of giving a
      // timestamp.
      if (!m_SupportedAddressRanges.Contains(addrRange))
      {
        throw new ArgumentOutOfRangeException("addrRange", addrRange, string.Format("The SimaticAddressRange {0} is not supported by the current target.", addrRange));
      }
      DateTime actTimeStamp = DateTime.UtcNow;
      actTimeStamp = tagService.GetLoadRelevantModifiedTime(m_ControllerTargetOffline, addrRange);
      // Timestamps before the converted PLC zero time are raised to it, so that values which
      // cannot be represented compare as one fixed baseline against the cache.
      if (actTimeStamp < 0ul.ConvertPLCToESTime())
      {
        actTimeStamp = 0ul.ConvertPLCToESTime();
      }
      return actTimeStamp;
    }

    private DateTime GetConstantsLoadRelevantModifiedTime()
    {
      // Here tagService can be null in a detached or missing context, and unlike the range path
      // there is no null check before the call below.
      ITagService tagService = m_WorkingContextOffline != null && !m_WorkingContextOffline.IsDetached ? (ITagService)m_WorkingContextOffline.DlcManager.Load("Siemens.Automation.DomainServices.TagService") : null;

      DateTime actTimeStamp = DateTime.UtcNow;
      actTimeStamp = tagService.GetLoadRelevantModifiedTimeForConstants(m_ControllerTargetOffline);
      // The same lower bound as for the range timestamps, so both compare against the cache on one
      // baseline.
      if (actTimeStamp < 0ul.ConvertPLCToESTime())
      {
        actTimeStamp = 0ul.ConvertPLCToESTime();
      }

      return actTimeStamp;
    }
  }
}
