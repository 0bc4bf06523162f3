/*
 * Builds the culture provider that governs how PLC program language settings are compared and
 * written during a download. Two flags on the download service description decide the type.
 * Without the culture attribute an empty provider is returned. With it, a multi-language or a
 * single-language provider is built: the offline culture list comes from the offline target
 * through CreateFromHwcn, and the online list comes from the PLC program change object of the
 * online model. In the download flow the providers decide three things: whether a download item
 * must be forced because the cultures differ, how the culture condition is rated, and which LCID
 * is written into the program folder.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using DomainServices = Siemens.Automation.DomainServices;
using OMSPlus = Siemens.Automation.OMSPlus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  internal static class TargetCultureProviderFactory
  {
    /// <summary>
    /// Validates the context and delegates to the private overload that also needs the online
    /// model. A null online model is rejected there.
    /// </summary>
    public static ITargetCultureDownloadProvider Create(IPlusLoadContext loadContext)
    {
      if (loadContext == null)
      {
        throw new ArgumentNullException("loadContext");
      }
      if (loadContext.LoadContextData == null)
      {
        throw new ArgumentException("loadContext.LoadContextData cannot be null", "loadContext");
      }
      if (loadContext.LoadConnection == null)
      {
        throw new ArgumentException("loadContext.LoadConnection cannot be null", "loadContext");
      }

      return Create(
        loadContext.LoadContextData.MddServiceDownload,
        loadContext.WorkingContext,
        loadContext.LoadConnection.OfflineTarget,
        loadContext.LoadContextData.OnlineModel);
    }

    /// <summary>
    /// Offline-only variant without an online model. The multi-language case wraps only the offline
    /// list, and the single-language case returns the offline single-culture provider directly. The
    /// online overload instead wraps these in comparing providers.
    /// </summary>
    public static IOfflineCultureProvider Create(IMDDPlusServiceDownload mddService, Automation.Basics.IWorkingContext workingContext, ICoreObject offlineTarget)
    {
      if (mddService == null)
      {
        throw new ArgumentNullException("mddService");
      }
      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext");
      }
      if (offlineTarget == null)
      {
        throw new ArgumentNullException("offlineTarget");
      }

      if (mddService.CultureAttribute)
      {
        if (mddService.SupportMultiLanguageDownload)
        {
          ITargetCultureList offlineCultures = CreateOfflineCultureList(
            workingContext,
            offlineTarget);

          return new TargetOfflineMultiCultureDownloadProvider(offlineCultures);
        }

        return new TargetOfflineSingleCultureDownloadProvider(offlineTarget);
      }

      return new TargetEmptyCultureDownloadProvider();
    }

    private static ITargetCultureDownloadProvider Create(
      IMDDPlusServiceDownload mddService, 
      Automation.Basics.IWorkingContext workingContext, 
      ICoreObject offlineTarget,
      IOnlineModel onlineModel)
    {
      if (mddService == null)
      {
        throw new ArgumentNullException("mddService");
      }
      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext");
      }
      if (offlineTarget == null)
      {
        throw new ArgumentNullException("offlineTarget");
      }
      if (onlineModel == null)
      {
        throw new ArgumentNullException("onlineModel");
      }

      // The program change object is fetched before the flags are checked, so it is fetched even
      // when the culture attribute is off. It may be null, and CreateOnlineCultureList handles
      // that case.
      IObjectDescription onlinePlcProgramChange = onlineModel.GetPlcProgramChange();

      if (mddService.CultureAttribute)
      {
        if (mddService.SupportMultiLanguageDownload)
        {
          ITargetCultureList onlineCultures = CreateOnlineCultureList(
            onlinePlcProgramChange,
            onlineModel);

          ITargetCultureList offlineCultures = CreateOfflineCultureList(
            workingContext,
            offlineTarget);

          return new TargetMultipleCultureDownloadProvider(offlineCultures, onlineCultures);
        }

        // This inner provider is kept only to answer GetOfflineCultures. The language comparison
        // itself uses the project language.
        TargetOfflineSingleCultureDownloadProvider provider = new TargetOfflineSingleCultureDownloadProvider(offlineTarget);

        return new TargetSingleCultureDownloadProvider(offlineTarget, onlineModel, provider);
      }

      return new TargetEmptyCultureDownloadProvider();
    }

    private static ITargetCultureList CreateOnlineCultureList(
      IObjectDescription onlinePlcProgramChange, 
      IOnlineModel onlineModel)
    {
      // Without a program change object, a list from TargetCultureList.Create() is returned
      // instead of one read from the PLC.
      if (onlinePlcProgramChange != null)
      {
        var onlineGuarded = onlineModel.GetOnlineObject(onlinePlcProgramChange.Id);
        return TargetCultureList.CreateFromOms(onlineGuarded);
      }
      else
      {
        return TargetCultureList.Create();
      }
    }

    private static ITargetCultureList CreateOfflineCultureList(Automation.Basics.IWorkingContext workingContext, ICoreObject offlineTarget)
    {
      return TargetCultureList.CreateFromHwcn(workingContext, offlineTarget);
    }
  }

  // Special class for DT's that don't support the plc culture concept.
  internal class TargetEmptyCultureDownloadProvider : ITargetCultureDownloadProvider, IOfflineCultureProvider
  {
    /// <summary>
    /// Only EvaluateDownloadCondition can be used: it always reports Fulfilled with no message
    /// arguments. The other three members throw NotSupportedException, so this provider must not be
    /// asked to diff items, set a culture or list cultures.
    /// </summary>
    public bool ApplyDiffRules(IPlusDownloadItem downloadItem)
    {
      throw new NotSupportedException();
    }

    public DomainServices.SetConditionStatus EvaluateDownloadCondition(out string[] loadMessageArgs)
    {
      loadMessageArgs = null;
      return DomainServices.SetConditionStatus.Fulfilled;
    }

    public OMSPlus.Managed.Error SetPLCProgramCultureAttribute(OMSPlus.Managed.ClientSession clientSession, OMSPlus.Managed.GuardedObject guardedPlcProgramFolder)
    {
      throw new NotSupportedException("There is no PLCProgram.Culture to set!");
    }

    public ITargetCultureList GetOfflineCultures()
    {
      throw new NotSupportedException();
    }
  }

  internal class TargetMultipleCultureDownloadProvider : ITargetCultureDownloadProvider, IOfflineCultureProvider
  {
    private readonly ITargetCultureList m_offlineCultures;
    private readonly ITargetCultureList m_onlineCultures;
    private readonly bool m_areCulturesEqual;

    public TargetMultipleCultureDownloadProvider(
      ITargetCultureList offlineCultures,
      ITargetCultureList onlineCultures)
    {
      m_offlineCultures = offlineCultures;
      m_onlineCultures = onlineCultures;
      // Equality is computed once here, so every later call to ApplyDiffRules or
      // EvaluateDownloadCondition sees the same result.
      m_areCulturesEqual = m_offlineCultures.Equals(m_onlineCultures);
    }

    /// <summary>
    /// When the lists differ, the item is forced to Download with a different-attributes,
    /// different-compilation-source state, and the method returns false. When they match, the item
    /// is left unchanged and the method returns true. The cast requires the concrete
    /// PlusDownloadItem.
    /// </summary>
    public bool ApplyDiffRules(IPlusDownloadItem downloadItem)
    {
      if (!m_areCulturesEqual)
      {
        PlusLoadContextData.PlusDownloadItem plusdownloadItem = (PlusLoadContextData.PlusDownloadItem)downloadItem;

        // mark all downloadItems for download
        plusdownloadItem.m_CompareDescription = PlusDownloadCompareDescription.DifferentAttributes;
        plusdownloadItem.m_CompareState = PlusDownloadCompareState.DifferentCompilationSource;
        plusdownloadItem.m_Action = PlusDownloadAction.Download;
      }
      return m_areCulturesEqual;
    }

    public DomainServices.SetConditionStatus EvaluateDownloadCondition(out string[] loadMessageArgs)
    {
      // A mismatch violates the condition only when the PLC reports at least one culture. For
      // example, offline {de-DE, en-US} against an empty online list gives Downgraded, not
      // Violated. The message arguments are the offline list text followed by the online list
      // text.
      if (m_onlineCultures.Count != 0 && !m_areCulturesEqual)
      {
        loadMessageArgs = new string[] { m_offlineCultures.ToString(), m_onlineCultures.ToString() }; 
        return DomainServices.SetConditionStatus.Violated;
      }

      loadMessageArgs = null;
      return DomainServices.SetConditionStatus.Downgraded;
    }

    public OMSPlus.Managed.Error SetPLCProgramCultureAttribute(OMSPlus.Managed.ClientSession clientSession, OMSPlus.Managed.GuardedObject guardedPlcProgramFolder)
    {
      // An empty offline list writes culture 0. Otherwise only the first offline culture's LCID is
      // written; a list starting with en-US, for example, writes 1033.
      ushort culture = 0;
      if (m_offlineCultures.Count != 0)
      {
        culture = (ushort)System.Linq.Enumerable.ElementAt(m_offlineCultures, 0).LCID;
      }

      return OmsPlusBlockUtilities.SetCulture(ref guardedPlcProgramFolder, clientSession, culture);
    }

    public ITargetCultureList GetOfflineCultures()
    {
      return m_offlineCultures;
    }
  }

  internal class TargetSingleCultureDownloadProvider : ITargetCultureDownloadProvider, IOfflineCultureProvider
  {
    private readonly ICoreObject m_offlineTarget;
    private readonly IOnlineModel m_onlineModel;
    private readonly IOfflineCultureProvider m_OfflineSingleCultureDownloadProvider;

    public TargetSingleCultureDownloadProvider(ICoreObject offlineTarget, IOnlineModel onlineModel, IOfflineCultureProvider offlineSingleCultureDownloadProvider)
    {
      m_offlineTarget = offlineTarget ?? throw new ArgumentNullException("offlineTarget");
      m_onlineModel = onlineModel ?? throw new ArgumentNullException("onlineModel");
      m_OfflineSingleCultureDownloadProvider = offlineSingleCultureDownloadProvider ?? throw new ArgumentNullException("offlineSingleCultureDownloadProvider");
    }

    /// <summary>
    /// Items are never marked here. A language mismatch shows up only through
    /// EvaluateDownloadCondition.
    /// </summary>
    public bool ApplyDiffRules(IPlusDownloadItem downloadItem)
    {
      return true;
    }

    public DomainServices.SetConditionStatus EvaluateDownloadCondition(out string[] loadMessageArgs)
    {
      if (!CompareEditLanguage(m_onlineModel.PLCProgram, m_offlineTarget.Context, out loadMessageArgs))
      {
        return DomainServices.SetConditionStatus.Violated;
      }

      return DomainServices.SetConditionStatus.Downgraded;
    }

    /// <summary>
    /// Fills the message arguments with the native names of the project language and the PLC
    /// culture, leaving each empty when absent. It returns true only if a project language exists
    /// and its LCID equals the PLC culture attribute. For example, project en-US (1033) against a
    /// PLC attribute of 1031 gives false.
    /// </summary>
    private static bool CompareEditLanguage(OMSPlus.Managed.GuardedObject guardedObjectPLCProgram, ICoreContext context, out string[] loadMessageArgs)
    {
      // message culture for offline
      var currentProjectLanguage = Toolbox.CommentUtilities.CurrentProjectLanguage(context);
      loadMessageArgs = new string[2];
      loadMessageArgs[0] = currentProjectLanguage?.NativeName ?? string.Empty;
      loadMessageArgs[1] = string.Empty;

      // message culture for online
      ushort actualCultureAttribute = OmsPlusBlockUtilitiesLoad.GetCulture(guardedObjectPLCProgram.ObjectGuarded);
      if (actualCultureAttribute!=0)
      {
        // The CultureInfo constructor throws for an identifier that is not a supported culture, so
        // an unknown PLC attribute surfaces as an exception here.
        System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(actualCultureAttribute);
        loadMessageArgs[1] = ci.NativeName;
      }

      return currentProjectLanguage != null && actualCultureAttribute == currentProjectLanguage.LCID;
    }

    /// <summary>
    /// Writes the current project language's LCID, cast to ushort, into the program folder. Without
    /// a project language it throws, whereas the multi-culture provider writes 0 for an empty list.
    /// </summary>
    public OMSPlus.Managed.Error SetPLCProgramCultureAttribute(OMSPlus.Managed.ClientSession clientSession, OMSPlus.Managed.GuardedObject guardedPlcProgramFolder)
    {
      var culture = Toolbox.CommentUtilities.CurrentProjectLanguage(m_offlineTarget.Context);
      if (culture != null)
      {
        return OmsPlusBlockUtilities.SetCulture(ref guardedPlcProgramFolder, clientSession, (ushort)culture.LCID);
      }
      else
      {
        throw new BlockLogicException("No Project culture is defined!");
      }
    }

    public ITargetCultureList GetOfflineCultures()
    {
      return m_OfflineSingleCultureDownloadProvider.GetOfflineCultures();
    }
  }
}
