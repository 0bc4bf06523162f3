namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.DomainServices.Interfaces;
  using Siemens.Automation.DomainServices.Util.BL;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.OMSPlus.Managed;
  using Siemens.Automation.OMSPlus.Managed.Feature;
  using Siemens.Welrator.Common.Toolbox;
  using Siemens.Welrator.Hwcn.Itf;
  using Siemens.Welrator.Lang.CrossReference.ROR;
  using Siemens.Welrator.Lang.Documents.DocumentService;
  using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
  using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
  using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
  using Siemens.Welrator.Lang.Library.SystemLibrary.Online;
  using Siemens.Welrator.Lang.Load.DOL.Online;
  using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
  using Siemens.Welrator.Lang.Load.DOL.OnlineAccess;
  using Siemens.Welrator.Lang.Loader.AsomWriter.Plus;
  using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
  using Siemens.Welrator.Lang.NamedValueTypes.ROR.Plus;
  using Siemens.Welrator.Lang.Online.Adapters;
  using Siemens.Welrator.Lang.Online.ECAccessLayers;
  using Siemens.Welrator.Lang.Online.ECAccessLayers.Exceptions;
  using Siemens.Welrator.Lang.Online.Matching;
  using Siemens.Welrator.Lang.Online.Notifications;
  using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
  using Siemens.Welrator.Lang.Online.Plus;
  using Siemens.Welrator.Lang.Online.RequiredServices;
  using Siemens.Welrator.Lang.Symbols.ROR;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.Base;
  using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
  using Siemens.Welrator.PlcLanguages.BlockLogic.OnlineAccess;
  using Siemens.Welrator.PlcLanguages.BlockLogic.ProgramUnit;
  using Siemens.Welrator.PlcLanguages.BlockLogic.ProgramUnit.MemlDb;
  using Siemens.Welrator.PlcLanguages.Online;

  /// <summary>
  /// The online plus target cache update.
  /// </summary>
  internal class OnlinePlusTargetCacheUpdate
  {
    private VelvoTroEntityInfo m_PLCTargetEntityInfo;

    /// <summary>
    /// Gets the plc target entity info.
    /// </summary>
    public VelvoTroEntityInfo PLCTargetEntityInfo
    {
      get
      {
        return this.m_PLCTargetEntityInfo;
      }
    }

    private OMSpCollection OnlineBlocks { get; set; }

    private PlcProgramChange LastPlcProgramChange { get; set; }

    private IOnlinePlusTargetCacheUpdateCallback OnlinePlusTargetCacheUpdateCallback { get; }

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="OnlinePlusTargetCacheUpdate"/> class.
    /// </summary>
    /// <param name="onlinePlusTargetCacheUpdateCallback"> The OnlinePlusTargetCacheUpdate callback. </param>
    public OnlinePlusTargetCacheUpdate(
      IOnlinePlusTargetCacheUpdateCallback onlinePlusTargetCacheUpdateCallback)
    {
      // Holds the controller's online block list and reuses it until the program identity read
      // from the controller differs from the last stored one.
      this.OnlinePlusTargetCacheUpdateCallback = onlinePlusTargetCacheUpdateCallback ?? throw new ArgumentNullException(nameof(onlinePlusTargetCacheUpdateCallback));
      this.LastPlcProgramChange = default(PlcProgramChange);
      this.OnlineBlocks = new OMSpCollection();
    }

    #endregion

    /// <summary>
    /// Gets the online blocks.
    /// </summary>
    /// <param name="omspFactory"> The OMSp factory. </param>
    /// <param name="readLock"> The read lock. </param>
    /// <param name="storeLastChangeCounter"> Defines if the last change counter shall be stored. </param>
    /// <returns> true / false if target reload is succeeded / failed. </returns>
    /// <exception cref="ArgumentNullException"> readLock </exception>
    public bool GetOnlineBlocks(OMSpFactory omspFactory, object readLock, bool storeLastChangeCounter = true)
    {
      // The lock is checked before anything else so that a null never reaches Monitor.TryEnter.
      if (readLock == null)
      {
        throw new ArgumentNullException(nameof(readLock));
      }

      // Stays at its default when the change attributes are never read, so the DB explore check
      // further down sees null identities and zero counters.
      var updatedPlcProgramAttributes = new PlcProgramChange();

      this.OnlinePlusTargetCacheUpdateCallback.UpdateTargetInfoCacheInformation();

      bool onlineProgramChanges;
      if (omspFactory == null)
      {
        return false;
      }

      // Queried before the lock is taken, so the reachability decision is made outside the lock
      // and reused for every branch below.
      var onlineTargetIsReachableDueToEsVersion =
        this.OnlinePlusTargetCacheUpdateCallback.IsOnlinePlcReachableDueToEsVersion(omspFactory.ControllerTarget);

      // Waits at most 500 ms for the shared lock; a busy lock makes the whole update report
      // failure instead of blocking the caller.
      if (!Monitor.TryEnter(readLock, 500))
      {
        return false;
      }

      try
      {
        if (omspFactory == null || !omspFactory.IsInitialized)
        {
          //// Note: Do not update the PLC target entity info object in case of exceptions.
          ////       This is mandatory due to performance issues in those cases.
          return false;
        }

        var stopwatch = new Stopwatch();

        onlineProgramChanges = omspFactory.IsPlcProgramChangeValid();

        // Without valid change information the trimmed block list is read, and no identity is
        // stored for later comparison.
        if (!onlineProgramChanges)
        {
          this.UpdateOnlineData(omspFactory.GetTrimmerOnlineBlocks, onlineTargetIsReachableDueToEsVersion);
        }
        else if (this.ReadPlcProgramChange(omspFactory, out updatedPlcProgramAttributes).Failed)
        {
          // A failed attribute read falls back to the trimmed list and leaves the stored identity
          // untouched, so the next call compares against the old values again.
          this.UpdateOnlineData(omspFactory.GetTrimmerOnlineBlocks, onlineTargetIsReachableDueToEsVersion);
        }
        else
        {
          // Only a changed station or download identity stores the new attributes; otherwise the
          // previous identity, including its retain counter, is kept for the next comparison.
          if (this.IsRereadRequired(updatedPlcProgramAttributes))
          {
            this.UpdateOnlineData(omspFactory.GetPlcContentOnlineBlocks, onlineTargetIsReachableDueToEsVersion);

            // With storeLastChangeCounter false the blocks are refreshed but the next call still
            // sees the identity as changed.
            if (storeLastChangeCounter)
            {
              this.LastPlcProgramChange = updatedPlcProgramAttributes;
            }
          }
          else
          {
            this.UpdateOnlineData(omspFactory.GetPlcContentOnlineBlocks, onlineTargetIsReachableDueToEsVersion);
          }
        }
      }
      catch (PlcLanguages.Consistency.DataCorruptedException dataCorruptedException)
      {
        // Even if this shouldn't happen, at least make sure the VM doesn't crash
        // because we try to read from an OM which is in an invalid state.
        //// Note: Do not update the PLC target entity info object in case of exceptions.
        ////       This is mandatory due to performance issues in those cases.
        return false;
      }
      finally
      {
        // The lock is released before the DB explore below, because that explore takes the same
        // lock again on a worker thread.
        Monitor.Exit(readLock);
      }

      // The DB explore is only considered when the target is reachable and the change attributes
      // were valid; otherwise the plain merge below is used.
      if ((onlineTargetIsReachableDueToEsVersion == true) && onlineProgramChanges)
      {
        if (this.IsDBExploreRequired(updatedPlcProgramAttributes))
        {
          return this.GetOnlineBlocksWithRequiredDbExplore(omspFactory, readLock);
        }
      }

      // Every path that reaches here merges the full block list; the explore path merges on its
      // own and returns early.
      this.OnlinePlusTargetCacheUpdateCallback.MergeWithCacheObjects(this.OnlineBlocks, null, true);

      return true;
    }

    /// <summary>
    /// Merges the non-DB blocks while the DB list is read in parallel, then merges the DB list with
    /// a separate class filter.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool GetOnlineBlocksWithRequiredDbExplore(OMSpFactory omspFactory, object readLock)
    {
      // Update online db's with additional explore.
      Task<OMSpCollection> readOnlineDbTask = Task<OMSpCollection>.Factory.StartNew(
        () =>
        {
          return this.ReadOnlineDBs(omspFactory, readLock);
        });

      // Runs on the calling thread while the task waits on the lock, so this merge overlaps with
      // the DB read.
      this.OnlinePlusTargetCacheUpdateCallback.MergeWithCacheObjects(
        this.OnlineBlocks,
        new List<BlockClass>() { (BlockClass)10, (BlockClass)11 },
        true);

      // Wait rethrows any exception from the read wrapped in an AggregateException.
      readOnlineDbTask.Wait();
      var onlineDBs = readOnlineDbTask.Result;

      // A null DB list makes the call report failure even though the first merge has already been
      // applied.
      if (onlineDBs == null)
      {
        return false;
      }

      this.OnlinePlusTargetCacheUpdateCallback.MergeWithCacheObjects(
        onlineDBs,
        new List<BlockClass>() { (BlockClass)14, (BlockClass)257, (BlockClass)12, (BlockClass)8, (BlockClass)1 },
        false);

      return true;
    }

    private Error ReadPlcProgramChange(OMSpFactory omspFactory, out PlcProgramChange plcProgramChangeAttributes)
    {
      // The identity arrays are 8 bytes each, matching the 8-element loops below; an element whose
      // read fails stays zero.
      plcProgramChangeAttributes = new PlcProgramChange() { StationGUID = new byte[8], DownloadGUID = new byte[8] };
      Error error;

      using (var guardedObject = omspFactory.GetPlcProgramChange())
      {
        if (guardedObject == null)
        {
          // Returned when no guarded program-change object is available, before any attribute is
          // read.
          return new Error(unchecked((ErrorCode)(-12)));
        }

        using (var value = new Value())
        {
          /*
           *  I/M variables for compare in Online (plc program change)
           *   OnlineStationGUID = Aid(8184);
           *  OnlineDownloadGUID = Aid(8186);   // GUID
           *  OnlineChangeCounterCopiesBroken = Aid(8185);  // Counter
           *  OnlineChangeCounterPersistent = Aid(8188); // Counter
           *  OnlineChangeCounterRetain = Aid(8187); // Counter
           *  OmsStoreModifiedExternally = Aid(8189); // UByte
           */

          // read stationGUID
          error = guardedObject.ObjectGuarded.GetVariable(new Aid(8184u), value);
          // The first failing attribute read returns at once; attributes read before it keep their
          // values and later ones keep defaults.
          if (error.Failed)
          {
            return error;
          }

          // Each element Value is disposed whether or not its read succeeded; a failed element is
          // skipped without failing the whole read.
          for (uint i = 0; i < 8; i++)
          {
            Value tempValue = null;
            error = value.GetValue(i, ref tempValue);
            using (tempValue)
            {
              if (error.Succeeded)
              {
                tempValue.GetValue(ref plcProgramChangeAttributes.StationGUID[i]);
              }
            }
          }

          // read DownloadGUID
          error = guardedObject.ObjectGuarded.GetVariable(new Aid(8186u), value);
          if (error.Failed)
          {
            return error;
          }

          for (uint i = 0; i < 8; i++)
          {
            Value tempValue = null;
            error = value.GetValue(i, ref tempValue);
            using (tempValue)
            {
              if (error.Succeeded)
              {
                tempValue.GetValue(ref plcProgramChangeAttributes.DownloadGUID[i]);
              }
            }
          }

          // read ChangeCounterCopiesBroken
          error = guardedObject.ObjectGuarded.GetVariable(new Aid(8185u), value);
          if (error.Failed)
          {
            return error;
          }

          // The counters and flags are read straight from the returned value; a failure of these
          // element reads is not checked.
          value.GetValue(ref plcProgramChangeAttributes.ChangeCounterCopiesBroken);

          // read ChangeCounterPersistent
          error = guardedObject.ObjectGuarded.GetVariable(new Aid(8188u), value);
          if (error.Failed)
          {
            return error;
          }

          value.GetValue(ref plcProgramChangeAttributes.ChangeCounterPersistent);

          // read ChangeCounterRetain
          error = guardedObject.ObjectGuarded.GetVariable(new Aid(8187u), value);
          if (error.Failed)
          {
            return error;
          }

          value.GetValue(ref plcProgramChangeAttributes.ChangeCounterRetain);

          // read OmsStoreModifiedExternally
          error = guardedObject.ObjectGuarded.GetVariable(new Aid(8189u), value);
          if (error.Failed)
          {
            return error;
          }

          value.GetValue(ref plcProgramChangeAttributes.OmsStoreModifiedExternally);
        }
      }

      return error;
    }

    /// <summary>
    /// Defines whether the old OnlineBlocks needs to be changed or can be kept, to reduce reading of Retain variables.
    /// </summary>
    /// <param name="plcProgramChange">
    /// The plc program change.
    /// </param>
    /// <returns>
    /// True if a OnlineBlocks reread is needed otherwise false.
    /// </returns>
    private bool IsRereadRequired(PlcProgramChange plcProgramChange)
    {
      // A missing identity on either side, such as the default state before the first stored read,
      // always forces a reread.
      if ((plcProgramChange.StationGUID == null) || (plcProgramChange.DownloadGUID == null)
          || (this.LastPlcProgramChange.StationGUID == null) || (this.LastPlcProgramChange.DownloadGUID == null))
      {
        return true;
      }

      // Compares the bytes, not the array references, so equal identities read into new arrays
      // count as unchanged.
      if (!this.LastPlcProgramChange.StationGUID.SequenceEqual(plcProgramChange.StationGUID))
      {
        return true;
      }

      if (!this.LastPlcProgramChange.DownloadGUID.SequenceEqual(plcProgramChange.DownloadGUID))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Defines whether a OnlineBlocks reread with DBTypes is needed.
    /// </summary>
    /// <param name="plcProgramChange">
    /// The plc program change.
    /// </param>
    /// <returns>
    /// True if a OnlineBlocks reread with DBTypes is needed otherwise false.
    /// </returns>
    private bool IsDBExploreRequired(PlcProgramChange plcProgramChange)
    {
      // Either flag forces an explore regardless of the counters.
      if (plcProgramChange.ChangeCounterCopiesBroken)
      {
        return true;
      }

      if (plcProgramChange.OmsStoreModifiedExternally)
      {
        return true;
      }

      // Compares with the last stored retain counter; while nothing has been stored yet that value
      // is 0, so any nonzero counter triggers an explore.
      if (this.LastPlcProgramChange.ChangeCounterRetain != plcProgramChange.ChangeCounterRetain)
      {
        return true;
      }

      return false;
    }

    #region Individual ShortCuts

    /// <summary>
    /// Runs on a worker thread and blocks without a timeout until the caller has released the lock.
    /// </summary>
    private OMSpCollection ReadOnlineDBs(OMSpFactory omspFactory, object readLock)
    {
      Monitor.Enter(readLock);
      try
      {
        var onlineDBs = omspFactory.GetTrimmerOnlineDBs();
        return onlineDBs;
      }
      finally
      {
        // The lock is released even when the read throws.
        Monitor.Exit(readLock);
      }
    }

    private void UpdateOnlineData(GetOnlineBlocksDelegate getOnlineBlocks, bool targetReachable)
    {
      // An unreachable target empties the cache and clears the entity info, so no stale controller
      // data stays visible.
      if (targetReachable)
      {
        // Replaces the whole collection and the entity info together through the delegate's out
        // parameter.
        this.OnlineBlocks = getOnlineBlocks(out this.m_PLCTargetEntityInfo);
      }
      else
      {
        this.OnlineBlocks.Clear();
        this.m_PLCTargetEntityInfo = null;
      }
    }
    #endregion

    /// <summary>
    /// Snapshot of the controller's program identity and change counters, used to decide between
    /// rereading and reusing the cached blocks.
    /// </summary>
    private struct PlcProgramChange
    {
      public byte[] StationGUID;
      public byte[] DownloadGUID;
      public ulong ChangeCounterPersistent;

      /// <summary>
      /// Auto increment by each New Retain GUID
      /// </summary>
      public ulong ChangeCounterRetain;
      public bool ChangeCounterCopiesBroken;
      public bool OmsStoreModifiedExternally;

      public override string ToString()
      {
        StringBuilder builder = new StringBuilder();
        builder.Append("StationGUID: ");
        if (StationGUID != null)
        {
          foreach (byte b in StationGUID)
          {
            builder.AppendFormat("{0:X2} ", b);
          }
        }
        else
        {
          builder.Append("null");
        }

        builder.AppendLine();

        builder.Append("DownloadGUID: ");
        if (DownloadGUID != null)
        {
          foreach (byte b in DownloadGUID)
          {
            builder.AppendFormat("{0:X2} ", b);
          }
        }
        else
        {
          builder.Append("null");
        }

        builder.AppendLine();

        builder.AppendFormat("ChangeCounterPersistent: {0}", this.ChangeCounterPersistent);
        builder.AppendLine();

        builder.AppendFormat("ChangeCounterRetain: {0}", this.ChangeCounterRetain);
        builder.AppendLine();

        builder.AppendFormat("ChangeCounterCopiesBroken: {0}", this.ChangeCounterCopiesBroken);
        builder.AppendLine();

        builder.AppendFormat("OmsStoreModifiedExternally: {0}", this.OmsStoreModifiedExternally);
        builder.AppendLine();

        return builder.ToString();
      }
    }

    /// <summary>
    /// Matches the factory's block readers so UpdateOnlineData can take either the trimmed or the
    /// full content read.
    /// </summary>
    private delegate OMSpCollection GetOnlineBlocksDelegate(out VelvoTroEntityInfo entityInfo);
  }
}
