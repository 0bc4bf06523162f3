/*
 * Holds the per-load data of a tag-table online load. In practice it provides just two working
 * parts: an MDD service instance and an online model, each created lazily and cached on first
 * access. The MDD service is created through the factory for the load connection's online target.
 * The factory hands back a cookie that Dispose later uses to unregister that instance. The online
 * model is built around the same load context and a new PLC content locator. Every other property
 * and method throws NotSupportedException on both get and set.
 */
#region Using Directives

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using System;
using System.Collections;
using System.Collections.Generic;
#endregion

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  /// <summary>
  /// Contains all references and properties needed for the Plus/MDD download.
  /// </summary>
  class PlusOnlineTagTableLoadContextData : IPlusLoadContextData
  {
    /// <summary>
    /// Only references are stored here. Creating the MDD service and the online model is deferred
    /// until their properties are first read.
    /// </summary>
    internal PlusOnlineTagTableLoadContextData(IPlusLoadContext loadContext, IMDDServiceFactoryInternal mddServiceFactory)
    {
      this.m_LoadContext = loadContext;
      this.m_MddServiceFactory = mddServiceFactory;
    }

    public IMDDService MddService
    {
      get
      {
        // On first access the factory creates an instance for LoadConnection.OnlineTarget and
        // writes the cookie through the out parameter. This requires the load context to have a
        // load connection by then.
        if (m_MddService == null)
        {
          m_MddService = m_MddServiceFactory.CreateSpecificMDDServiceInstance(m_LoadContext.LoadConnection.OnlineTarget, out m_MddServiceCookie);
        }

        return m_MddService;
      }

      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Reads 0 (the int default) until MddService has been read for the first time, and again after
    /// Dispose. Assigning throws.
    /// </summary>
    public int MddServiceCookie
    {
      get
      {
        return m_MddServiceCookie;
      }

      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// The factory is fixed at construction, and the same factory is used later to unregister the
    /// instance it created.
    /// </summary>
    public IMDDServiceFactoryInternal MddServiceFactory
    {
      get
      {
        return m_MddServiceFactory;
      }

      set
      {
        throw new NotSupportedException();
      }
    }

    #region Disposing

    public void Dispose()
    {
      // Unregistering happens only if an instance was actually created. Resetting the cookie and
      // the service makes a second Dispose do nothing, and a later MddService read creates and
      // registers a fresh instance.
      if (m_MddServiceFactory != null && m_MddService != null)
      {
        m_MddServiceFactory.UnRegisterSpecificMDDServiceInstance(this.MddServiceCookie);
        m_MddServiceCookie = 0;
        m_MddService = null;
      }
    }

    #endregion

    #region not used anymore

    /// <summary>
    /// From here on, every getter and setter throws NotSupportedException whatever its arguments,
    /// so none of these values can be read or stored on this type.
    /// </summary>
    public PlusDownloadCommand Command
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public Siemens.Welrator.Lang.PLInternal.BlockInterface.IConfiguredTypesComparer ConfiguredTypesComparer
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public List<UInt32> ConfiguredTypesDeleteList
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public List<UInt32> ConfiguredTypesDownloadList
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public CreateOnlineModelStrategy CreateOnlineModelStrategy
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public ITargetCultureDownloadProvider CultureDownloadProvider
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public List<Model.IBlockDescription> DifferentConstants
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public List<Automation.DomainServices.SimaticAddressRange> DifferentTagAreas
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public bool DownloadInStopRequired
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public Dictionary<OnlineID, IPlusDownloadItem> DownloadItems
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public DateTime DownloadTimestamp
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public bool DownloadWithTagsAndConstants
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public bool IsSwUp2Date
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public IEnumerable<IPlusDownloadItem> LoadItems
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public IMDDPlusServiceDownload MddServiceDownload
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public IMDDPlusServiceEdit MddServiceEdit
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public Model.IOfflineModel OfflineModel
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public Model.IOnlineModel OnlineModel
    {
      get
      {
        // The model is built once per data object, using this object's load context so it can
        // reach the client session and content factory. Because the setter throws, the lazily
        // built instance is the only one ever returned.
        if (this.m_OnlineModel == null)
        {
          this.m_OnlineModel = new PlusOnlineTagTableOnlineModel(m_LoadContext, new PlcContentLocator());
        }

        return this.m_OnlineModel;
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public OmspTypeInfos TypeInfoBuilder
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public IUnitLoadContext UnitLoadContext
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public OpcUaServerRestartModes OpcUaServerRestartMode
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public bool OfflineDataWasNotAdaptedBecauseOfUndoBehaviour
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public Rid InitialServerSessionRid
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public IDataBlockValueHandlingSettings DataBlockValueHandlingSettings
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// AddItem, ChangeItem and every lookup below throw before looking at their arguments,
    /// including the defaulted enum parameters.
    /// </summary>
    public bool AddItem(OnlineID id, PlusDownloadAction action,
      PlusDownloadCompareState compareState = PlusDownloadCompareState.None,
      PlusDownloadCompareDescription compareDescription = PlusDownloadCompareDescription.None,
      PlusDownloadSyncDescription syncDescription = PlusDownloadSyncDescription.None)
    {
      throw new NotSupportedException();
    }
    public bool ChangeItem(OnlineID id, PlusDownloadAction action,
      PlusDownloadCompareState compareState = PlusDownloadCompareState.None,
      PlusDownloadCompareDescription compareDescription = PlusDownloadCompareDescription.None,
      PlusDownloadSyncDescription syncDescription = PlusDownloadSyncDescription.None)
    {
      throw new NotSupportedException();
    }
    public IPlusDownloadItem GetItem(OnlineID id)
    {
      throw new NotSupportedException();
    }
    public IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadAction specificAction)
    {
      throw new NotSupportedException();
    }
    public IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadCompareDescription specificCompareDescription)
    {
      throw new NotSupportedException();
    }
    public IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadSyncDescription specificSyncDescription)
    {
      throw new NotSupportedException();
    }
    public IEnumerable<IPlusDownloadItem> GetItems(PlusDownloadCompareState specificCompareState)
    {
      throw new NotSupportedException();
    }
    public ICoreObject GetOfflineItem(OnlineID id)
    {
      throw new NotSupportedException();
    }
    #endregion not used anymore

    #region Member

    private readonly IPlusLoadContext m_LoadContext;

    private readonly IMDDServiceFactoryInternal m_MddServiceFactory;

    /// <summary>
    /// Set only through the out parameter of the factory call in MddService, and cleared in
    /// Dispose.
    /// </summary>
    private int m_MddServiceCookie;

    private IMDDService m_MddService;

    private Model.IOnlineModel m_OnlineModel;

    #endregion
  }
}
