/*
 * Keeps a cache of online block objects for a classic controller target whose blocks are read
 * through a card-reader connection obtained from an injected connection service. Connect and
 * Disconnect share a reference count under lock(this), so the connection surrogate and
 * m_OnlineBlockAccess exist only while at least one caller holds a connection. Most operations
 * connect, read through EpromS7BlockDrive, merge or look up blocks, then disconnect. Updates run
 * either synchronously or on a background worker; both paths go through ReadBlocks and then
 * MergeWithCacheObjects with a filter built from the requested types. Content-change notifications
 * start an asynchronous update until Dispose removes the subscription.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.OnlineLogic;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
  internal class EpromTargetCache : LifelistTargetCache, INotificationConsumer<OnlineContentChangeNotification>, ICardContentInquirer
  {
    private IOnlineNotificationRegistryService m_notificationRegistryService;
    /// <summary>
    /// Set only by ConnectCriticalPath and cleared by the last Disconnect or by Dispose; while it
    /// is null, EpromS7BlockDrive is null too.
    /// </summary>
    private IClassicCardReaderConnectionSurrogate m_connectionSurrogate;
    private readonly IConnectionService m_connectionService;
    /// <summary>
    /// Number of successful Connect calls not yet matched by Disconnect, read and changed only
    /// under lock(this).
    /// </summary>
    private int m_connectRefCount = 0;

    /// <summary>
    /// Null when not connected, so members that dereference its Blocks must be called between a
    /// successful Connect and its Disconnect.
    /// </summary>
    private IEpromS7BlocksDrive EpromS7BlockDrive
    {
      get
      {
        return m_connectionSurrogate?.EpromS7BlockDrive;
      }
    }

    private bool m_ReadSnapshot = true;

    /// <summary>
    /// Subscribes this instance for content-change notifications on OnlineTarget, so OnNotify runs
    /// until Dispose unsubscribes.
    /// </summary>
    public EpromTargetCache(ISwControllerClassicTarget onlineTarget, IWorkingContext workingContext, IConnectionService connectionService) : base(onlineTarget, workingContext)
    {
      m_connectionService = connectionService;
      IDlc dlc = IWorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Notifications.INotificationService") as IDlc;
      m_notificationRegistryService = dlc as IOnlineNotificationRegistryService;
      m_notificationRegistryService.Subscribe<OnlineContentChangeNotification>(OnlineTarget, this);
    }

    internal override OnlineErrorState UpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredType)
    {
      ConnectResult connected = Connect();
      // A failed Connect did not raise the reference count, so this path returns without calling
      // Disconnect; the result is converted to OnlineErrorState by its numeric value.
      if (connected != ConnectResult.Success)
      {
        return (OnlineErrorState)connected;
      }

      connected = (ConnectResult)ReadBlocks();

      if (connected == ConnectResult.Success)
      {
        MergeWithCacheObjects(EpromS7BlockDrive.Blocks, GetAppropiateFilter(desiredType));
      }

      // Runs whether or not the read succeeded, releasing the reference taken by Connect above.
      Disconnect();

      return (OnlineErrorState)connected;
    }

    protected override IWorkingContext GetOfflineWorkingContext()
    {
      return IWorkingContext;
    }

    internal override ICoreObject GetBlockObject(BlockClass type, int number)
    {
      // Only these six block classes are looked up; any other class returns null before any
      // connection is made.
      if (((type != BlockClass.Function) && (type != BlockClass.Block_DB)) &&
          (type != BlockClass.FunctionBlock) &&
          (type != BlockClass.Organization_Block) &&
          (type != BlockClass.DataTypeBlock) &&
          (type != BlockClass.MultiBlock))
      {
        return null;
      }

      ICoreObject block = null;
      if (Connect() != ConnectResult.Success)
      {
        return null;
      }
      
      bool success = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessHeader(type, number);
      IOamBlock oamBlock = GetOnlineBlock(EpromS7BlockDrive.Blocks, type.ToOamBlockType(), number);
      if (success && oamBlock != null)
      {
        // The cache key puts the block class in the upper 16 bits and the low 16 bits of the
        // number below it, e.g. a class value of 2 with number 5 gives 0x00020005.
        int ident = (int)type << 16;
        ident = ident | (number & 0xFFFF);
        // An existing cache entry is reused, so each key gets one core object for the life of the
        // Dictionary.
        if (!Dictionary.TryGetValue(ident, out block))
        {
          block = Internal_CreateOnlineCoreBlock(oamBlock);
          Dictionary.Add(ident, block);
        }
      }
      // Also runs when the header access failed or the block was not found, in which case block
      // stays null.
      Disconnect();

      return block;
    }

    protected override void ReadSnapshot()
    {
      // Takes the same monitor as ConnectWithLock and Disconnect, so the drive cannot be torn down
      // while its snapshot is read.
      lock (this)
      {
        if (m_ReadSnapshot && EpromS7BlockDrive != null)
        {
          EpromS7BlockDrive.Blocks.SmartReadSnapshot();
        }
      }
    }

    public override void Dispose()
    {
      try
      {
        // The surrogate is disposed regardless of m_connectRefCount, and base.Dispose runs even if
        // unsubscribing or disposing throws.
        m_notificationRegistryService.Unsubscribe<OnlineContentChangeNotification>(OnlineTarget, this);
        m_connectionSurrogate?.Dispose();
        m_connectionSurrogate = null;
      }
      finally
      {
        base.Dispose();
      }
    }

    internal override object ReadBlock(OamBlockType type, int number, OamBlockReadFlags readFlags)
    {
      if (Connect() != ConnectResult.Success)
      {
        return null;
      }

      bool success = false;
      // GT_RETAIN_PROGRAM reads only the header and None reads the whole block; any other flag
      // value leaves success false, so the method disconnects and returns null.
      if (readFlags == OamBlockReadFlags.GT_RETAIN_PROGRAM)
      {
        success = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessHeader(type.ToBlockClass(), number);
      }
      if (readFlags == OamBlockReadFlags.None)
      {
        success = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessBlock(type.ToBlockClass(), number);
      }
      if (success)
      {
        IOamBlock oamBlock = GetOnlineBlock(EpromS7BlockDrive.Blocks, type, number);
        // The connection is released before the block object is returned.
        Disconnect();
        return oamBlock;
      }

      Disconnect();

      return null;
    }

    internal override IAsyncResult BeginUpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredTypes, AsyncCallback callback, object state)
    {
      // While a read is running, the new request is only queued; it is marked completed when the
      // running read finishes.
      if (AsyncRead.IsBusy)
      {
        var queuedReq = new AsyncRequest(ControllerTarget, desiredTypes, callback, state);
        lock (m_RequestQueueLock)
        {
          Requests.Add(queuedReq);
        }
        return queuedReq;
      }

      // Its result is not checked; if it fails, EpromS7BlockDrive stays null and ReadBlocks
      // reports Nothing. AsyncGetBlocksOnTargetFinished makes the matching Disconnect call.
      Connect();
      var asyncReq = new AsyncRequest(ControllerTarget, desiredTypes, callback, state);
      lock (m_RequestQueueLock)
      {
        Requests.Add(asyncReq);
      }

      AsyncRead.RunWorkerAsync(asyncReq);
      return asyncReq;
    }

    /// <summary>
    /// Runs on the worker thread and hands the same request to the completion handler through
    /// e.Result.
    /// </summary>
    protected override void AsyncGetBlocksOnTarget(object sender, DoWorkEventArgs e)
    {
      AsyncRequest request = e.Argument as AsyncRequest;

      request.OnlineErrorState = ReadBlocks();

      if (request.OnlineErrorState == OnlineErrorState.Success)
      {
        MergeWithCacheObjects(EpromS7BlockDrive.Blocks, GetAppropiateFilter(request.DesiredTypes));
      }

      e.Result = request;
    }

    protected override void AsyncGetBlocksOnTargetFinished(object sender, RunWorkerCompletedEventArgs e)
    {
      SynchronizeContext.InvokeIf(() => IsAlive(), () =>
      {
        AsyncRequest request = e.Result as AsyncRequest;

        // The queued requests are marked completed with the read result, whether it succeeded or not.
        if (request != null)
        {
          lock (m_RequestQueueLock)
          {
            // Copies the queue first so that requests can be removed while looping over the copy.
            AsyncRequest[] oldReqs = Requests.ToArray();

            foreach (AsyncRequest req in oldReqs)
            {
              req.OnlineErrorState = request.OnlineErrorState;
              req.Completed = true;
              Requests.Remove(req);
            }
          }
        }

        // Releases the reference taken in BeginUpdateDependantOnlineObjects; queued requests never
        // connected, so only this one Disconnect is made.
        Disconnect();
      });
    }

    #region connection resource lifetime management methods
    internal override ConnectResult Connect()
    {
      // Passes no legitimator, so when a connection already exists the caller simply joins it.
      return ConnectWithLock(NeededProtectionLevel.ReadPlc, false, null);
    }

    internal override ConnectResult Connect(NeededProtectionLevel protectionLevel, bool showDialog)
    {
      // When a connection is already open, a fresh TryConnect checks that the requested protection
      // level can be granted; its surrogate is disposed at once, and only the result is kept.
      return ConnectWithLock(protectionLevel, showDialog, () => {
        IConnectionSurrogate connection = null;
        try
        {
          return m_connectionService.TryConnect(OnlineTarget, protectionLevel, showDialog, out connection);
        }
        finally
        {
          if (connection != null)
            connection.Dispose();
        }
      });
    }

    private ConnectResult ConnectWithLock(NeededProtectionLevel protectionLevel, bool showDialog, Func<ConnectResult> existingConnectionLegitimator)
    {
      lock (this)
      {
        // The first caller opens the real connection. The count rises only on success, so a failed
        // Connect must not be followed by Disconnect.
        if (m_connectRefCount == 0)
        {
          var result = ConnectCriticalPath(protectionLevel, showDialog);
          if (result.IsSuccess)
            ++m_connectRefCount;
          return result;
        }
        else
        {
          var result = (existingConnectionLegitimator != null) ? existingConnectionLegitimator() : ConnectResult.Success;
          if (result.IsSuccess)
            ++m_connectRefCount;
          return result;
        }
      }
    }

    private ConnectResult ConnectCriticalPath(NeededProtectionLevel protectionLevel, bool showDialog)
    {
      IConnectionSurrogate connectionSurrogate;
      var result = m_connectionService.TryConnect(OnlineTarget, protectionLevel, showDialog, out connectionSurrogate);
      if (result.IsSuccess)
      {
        // Assigned before the next line because EpromS7BlockDrive reads this field.
        m_connectionSurrogate = (IClassicCardReaderConnectionSurrogate)connectionSurrogate;
        m_OnlineBlockAccess = OnlineBlockAccess.GetBlockAccess(ControllerTarget, EpromS7BlockDrive.Blocks);
        UpdateOnlineVersionInformation();
      }
      else
      {
        m_connectionSurrogate = null;
      }
      return result;
    }

    internal override void Disconnect()
    {
      lock (this)
      {
        // For example, two Connect calls give a count of 2; the first Disconnect leaves 1 and
        // returns, and the second reaches 0 and frees the surrogate and block access.
        --m_connectRefCount;
        if (m_connectRefCount > 0)
          return;
        if (m_connectionSurrogate != null)
          m_connectionSurrogate.Dispose();
        m_connectionSurrogate = null;
        m_OnlineBlockAccess = null;

        // ensure no underflow in case of erroneous calls
        m_connectRefCount = 0;
      }
    }
    #endregion

    /// <summary>
    /// Reports Nothing when there is no connected drive or when Ping returns a nonzero value;
    /// otherwise it refreshes the snapshot and reports Success.
    /// </summary>
    private OnlineErrorState ReadBlocks()
    {
      if (EpromS7BlockDrive == null)
      {
        return OnlineErrorState.Nothing;
      }

      uint pingResult = EpromS7BlockDrive.Ping();

      if (pingResult != 0)
      {
        return OnlineErrorState.Nothing;
      }

      ReadSnapshot();
      return OnlineErrorState.Success;
    }

    private IBlockFilterCollection GetAppropiateFilter(IObjectTypeInfoCollection desiredType)
    {
      // A null desiredType selects OB, SDB, UDT and DB blocks. Otherwise code-block types add OB,
      // SDB and UDT, and data-block types add DB. A non-null collection with neither kind yields
      // an empty filter collection, and repeated type entries add the same filters again.
      IBlockFilterCollection filters = EpromS7BlockDrive.Blocks.CreateBlockFilterCollection();
      IBlockFilter filter = null;
      if (desiredType == null)
      {
        filter = filters.CreateFilter(OamBlockType.TYPE_OB);
        filters.Add(filter);
        filter = filters.CreateFilter(OamBlockType.TYPE_SDB);
        filters.Add(filter);
        filter = filters.CreateFilter(OamBlockType.TYPE_UDT);
        filters.Add(filter);
        filter = filters.CreateFilter(OamBlockType.TYPE_DB);
        filters.Add(filter);
      }
      else
      {
        foreach (IObjectTypeInfo objTypeInfo in desiredType)
        {
          if (objTypeInfo.IsTypeOf(CodeBlockData.FullName))
          {
            filter = filters.CreateFilter(OamBlockType.TYPE_OB);
            filters.Add(filter);
            filter = filters.CreateFilter(OamBlockType.TYPE_SDB);
            filters.Add(filter);
            filter = filters.CreateFilter(OamBlockType.TYPE_UDT);
            filters.Add(filter);
          }
          else if (objTypeInfo.IsTypeOf(DataBlockData.FullName))
          {
            filter = filters.CreateFilter(OamBlockType.TYPE_DB);
            filters.Add(filter);
          }
        }
      }
      return filters;
    }

    /// <summary>
    /// Starts an asynchronous update with a callback that does nothing, so the outcome is not
    /// observed here.
    /// </summary>
    public void OnNotify(OnlineContentChangeNotification notification)
    {
      ((IOnlineTargetObjectProvider)this).UpdateDependantOnlineObjectsAsync(new Action<OnlineErrorState>(e => {}));
    }

    /// <summary>
    /// Always reports no force job for this target.
    /// </summary>
    bool ICardContentInquirer.HasForceJob(IConnectionSurrogate connection)
    {
      return false;
    }

    /// <summary>
    /// Reads a snapshot through the connection passed in, not this cache's own, and returns true
    /// when at least one system-data block passes the OAM_ONLY_PG filter.
    /// </summary>
    bool ICardContentInquirer.HasSystemData(IConnectionSurrogate connection)
    {
      if (connection == null)
        throw new ArgumentNullException("connection");

      if (!(connection is IClassicCardReaderConnectionSurrogate))
        throw new ArgumentException("The parameter is not type of IClassicCardReaderConnectionSurrogate", "connection");

      var eprom = ((IClassicCardReaderConnectionSurrogate)connection).EpromS7BlockDrive;
      eprom.Blocks.SmartReadSnapshot();
      IBlockFilterCollection filters = eprom.Blocks.CreateBlockFilterCollection();
      IBlockFilter filter = filters.CreateFilter(OamBlockType.TYPE_SYSDAT);
      filters.Add(filter);
      var blocks = eprom.Blocks.Filter(filters, OamFilterFlags.OAM_ONLY_PG);
      return (blocks != null) && (blocks.Count > 0);
    }
  }

  /// <summary>
  /// Holds an online tag table together with an offline one; both are set once in the constructor
  /// and are read-only afterwards.
  /// </summary>
  internal struct TagTablePair
  {
    public ICoreObject OnlineTagTable { get; }
    public ICoreObject OfflineTagTable { get; }

    public TagTablePair(ICoreObject onlineTagTable, ICoreObject offlineTagTable)
    {
      OnlineTagTable = onlineTagTable;
      OfflineTagTable = offlineTagTable;
    }
  }
}
