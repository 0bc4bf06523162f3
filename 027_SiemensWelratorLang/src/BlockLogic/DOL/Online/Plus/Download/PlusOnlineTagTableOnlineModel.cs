/*
 * Provides a limited online model for tag-table loads that in practice supplies only the PLC
 * content and a per-instance Id. PlcContent is built on first access from three pieces: the
 * locator, the load context's client session and its content factory. The result is cached once it
 * is non-null. Every other property and query method throws NotSupportedException.
 */
#region Using Directives

using Siemens.Automation.Basics;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Loader;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using System;
using System.Collections;
using System.Collections.Generic;
#endregion

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  class PlusOnlineTagTableOnlineModel : IOnlineModel
  {
    #region Constructors

    /// <summary>
    /// The locator is supplied by the caller, which lets the lookup strategy for the PLC content
    /// value be chosen outside this class.
    /// </summary>
    internal PlusOnlineTagTableOnlineModel(IPlusLoadContext loadContext, VelvoTroContentLocator contentLocator)
    {
      m_LoadContext = loadContext;
      m_ContentLocator = contentLocator;
    }
    #endregion

    #region Properties

    public int AomVersion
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

    public ClientSession ClientSession
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public GuardedObject ConfiguredTypes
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

    public IDictionary<OnlineID, IProgramUnitDescription> OnlineProgramUnits
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public IDictionary<OnlineID, VelvoTroTagTable> OnlineTagTables
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public IDictionary<OnlineID, VelvoTroDocument> OnlineDocuments
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public VelvoTroContentInfo PlcContent
    {
      get
      {
        // When no content value is found, null is stored and the lookup runs again on the next
        // access. A found result is cached for the life of the model.
        if (m_PlcContent == null)
        {
          // The using block disposes the located OMS value once the content has been created from
          // it. That means the factory must not keep the value alive beyond the CreatePlcContent
          // call.
          using (var omsContent = m_ContentLocator.FindPlcContentOmsValue(m_LoadContext.LoadConnection.ClientSession))
          {
            // LoadConnection and PlcContentFactory are read from the load context at this point,
            // so both must be available before PlcContent is first read.
            m_PlcContent = omsContent != null ? m_LoadContext.PlcContentFactory.CreatePlcContent(new PlcContentStore(omsContent)) : null;
          }

        }
        return m_PlcContent;
      }
    }

    public GuardedObject PLCProgram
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

    public Dictionary<OnlineRid, WorkMemorySize> WMSizesCode
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    public Dictionary<OnlineRid, WorkMemorySize> WMSizesData
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// A new Guid is assigned once per instance when it is constructed, and the private setter
    /// keeps it unchanged from outside.
    /// </summary>
    public Guid Id { get; private set; } = Guid.NewGuid();
    #endregion

    #region Methods

    /// <summary>
    /// Nothing is released here, because the only disposable value, the located OMS content, is
    /// already disposed inside PlcContent.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// This and every query method below throw NotSupportedException without looking at their
    /// arguments.
    /// </summary>
    public IEnumerable<IBlockDescription> GetAllBlocks()
    {
      throw new NotSupportedException();
    }

    public IEnumerable<OnlineRid> GetAllConfiguredTypes()
    {
      throw new NotSupportedException();
    }

    public IEnumerable<IBlockDescription> GetAllConstants()
    {
      throw new NotSupportedException();
    }

    public IEnumerable<IObjectDescription> GetAllEvents()
    {
      throw new NotSupportedException();
    }

    public IBlockDescription GetBlockDescription(OnlineID id)
    {
      throw new NotSupportedException();
    }

    public Siemens.Automation.OMSPlus.Managed.Object GetOnlineObject(OnlineID id)
    {
      throw new NotSupportedException();
    }

    public IObjectDescription GetPlcProgramChange()
    {
      throw new NotSupportedException();
    }

    public IProgramUnitDescription GetProgramUnitDescription(OnlineID id)
    {
      throw new NotSupportedException();
    }

    public ITagTableDescription GetTagTableDescription(OnlineID id)
    {
      throw new NotSupportedException();
    }

    public VelvoTroDocument GetDocument(OnlineID id)
    {
      throw new NotSupportedException();
    }

    public TypeInfo GetTypeInfoWithMembers(uint rid)
    {
      throw new NotSupportedException();
    }

    public TypeInfo GetTypeInfoWithMembersNames(uint rid)
    {
      throw new NotSupportedException();
    }

    public Error PopulateRids()
    {
      throw new NotSupportedException();
    }

    #endregion

    #region Member

    private readonly IPlusLoadContext m_LoadContext;

    private readonly VelvoTroContentLocator m_ContentLocator;

    private VelvoTroContentInfo m_PlcContent;

    #endregion
  }
}
