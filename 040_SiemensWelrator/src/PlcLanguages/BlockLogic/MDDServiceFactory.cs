/*
 * Manages the MDD services that are shared per controller target, and reacts when a target's PLC
 * is exchanged. Each client gets its service and a unique cookie from
 * CreateSpecificMDDServiceInstance and must hand the cookie back to
 * UnRegisterSpecificMDDServiceInstance. The service is disposed when the last cookie for its
 * target is returned. PLCExchange runs a fixed sequence. It locks the target through the
 * library-element-deleted events, checks compatibility, and then either adapts the existing blocks
 * or deletes and invalidates target-bound objects. It then records the compatibility hash, raises
 * PLCExchangedEvent and unlocks the target. The persistent cache and the block adaptation
 * component are loaded lazily and reused by every call.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Jira PLCQ-5622: Code Review-Bericht Teil 23" )]
  internal sealed class MDDServiceFactory : Utilities.Toolbox.DlcBase, IMDDServiceFactoryInternal, IMDDServiceFactory
  {
    #region Fields

    #region "Member container"

    /// <summary>
    /// Maps each normalized controller target to the container that holds its single MDD service
    /// and the cookies of the clients currently registered for it; an entry exists only while at
    /// least one cookie is registered.
    /// </summary>
    private readonly PEDictionary<Siemens.Automation.ObjectFrame.ICoreObject, MddServiceContainer> m_ControllerTargetMddht = new PEDictionary<Siemens.Automation.ObjectFrame.ICoreObject, MddServiceContainer>();
    /// <summary>
    /// One cookie pool shared by all targets, so a cookie is unique across the whole factory and
    /// unregistering needs only the cookie, not the target.
    /// </summary>
    private readonly CookieContainer m_UsedCookieList = new CookieContainer();

    #endregion
    #region "Service references"

    private MddPersistentCache.IMddPersistentCache m_MddPersistentCache;
    private MddPersistentCache.IMddPersistentCache MddPersistentCache
    {
      get
      {
        // Loaded through the DLC manager on first access and cached, so every MddService created
        // here and every compatibility validator share one cache instance.
        return this.m_MddPersistentCache ?? (this.m_MddPersistentCache = this.WorkingContext.DlcManager.LoadByDlcId<MddPersistentCache.IMddPersistentCache>( DlcIds.Iecpl.BlockLogic.MddPersistentCache ));
      }
    }

    private IDoTargetDependentAdaptation m_BlockUtilsAdaptation;
    private IDoTargetDependentAdaptation BlockUtilsAdaptation
    {
      get
      {
        // Loaded by name on first use and kept for the factory's lifetime; both exchange paths and
        // the interface offset reset go through this one instance.
        return this.m_BlockUtilsAdaptation ?? (
          this.m_BlockUtilsAdaptation = this.WorkingContext.LoadDlc<IDoTargetDependentAdaptation>( "Siemens.Welrator.PlcLanguages.BlockLogic.BlockUtilities" ) );
      }
    }
    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// Targets between FireOnLibElementDeletedEvent and FireLibElementDeletedEvent. It is a list,
    /// so a target locked twice is stored twice, and each unlock removes only one occurrence.
    /// </summary>
    public List<Siemens.Automation.ObjectFrame.ICoreObject> LibElementDeleteLockedDevices { get; } = new List<Siemens.Automation.ObjectFrame.ICoreObject>();

    #endregion

    #region Events

    public event EventHandler<PLCExchangedEventArgs> PLCExchangedEvent;
    /// <summary>
    /// The target's PLC library is told about the profile change before subscribers hear of the
    /// exchange; if there is no target info or no library, the null-conditional chain skips that
    /// step and only the event is raised.
    /// </summary>
    private void FirePlcExchangedEvent( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, bool updateOnly )
    {
      ( (Siemens.Welrator.Lang.PlcLibrary.DOLInternal.VelvoTroLibTargetAccessInternal) IecplUtilities.GetTargetInfo( controllerTarget )?.PlcLibrary )?.OnProfileChanged();

      PLCExchangedEvent?.Invoke( this, new PLCExchangedEventArgs( controllerTarget, updateOnly ) );
    }

    public event EventHandler<LibElementDeletedArgs> OnLibElementDeletedEvent;
    /// <summary>
    /// Starts the lock phase: the target is added to the locked list before handlers run, so any
    /// handler that checks LibElementDeleteLockedDevices already sees the target as locked.
    /// </summary>
    public void FireOnLibElementDeletedEvent( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget )
    {
      if ( controllerTarget == null )
      {
        throw new ArgumentNullException( nameof( controllerTarget ) );
      }
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      // Added unconditionally; calling this twice without a matching unlock leaves the target in
      // the list twice.
      this.LibElementDeleteLockedDevices.Add( controllerTarget );

      this.OnLibElementDeletedEvent?.Invoke( this, new LibElementDeletedArgs( controllerTarget ) );
    }

    public event EventHandler<LibElementDeletedArgs> LibElementDeletedEvent;
    /// <summary>
    /// Ends the lock phase: the target is removed before the event is raised, so handlers
    /// re-enabling dependent components see it as unlocked.
    /// </summary>
    public void FireLibElementDeletedEvent( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget )
    {
      if ( controllerTarget == null )
      {
        throw new ArgumentNullException( nameof( controllerTarget ) );
      }
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      this.LibElementDeleteLockedDevices.Remove( controllerTarget );

      this.LibElementDeletedEvent?.Invoke( this, new LibElementDeletedArgs( controllerTarget ) );
    }

    public event EventHandler<UserDefinedLibraryTypesUpdatedEventArgs> UserDefinedLibraryTypesUpdated;
    public void FireUserDefinedLibraryTypesUpdatedEvent( UserDefinedLibraryTypesUpdatedEventArgs args )
    {
      if ( args == null )
      {
        throw new ArgumentNullException( nameof( args ) );
      }
      this.UserDefinedLibraryTypesUpdated?.Invoke( this, args );
    }

    #endregion

    #region Methods

    #region "Public methods"

    /// <summary>
    /// Only refreshes a service that already exists; a target with no registered client is silently
    /// ignored. The key is the passed object itself, while registration keys on GetTarget(), so the
    /// normalized target must be passed here.
    /// </summary>
    public void UpdateMddService( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget )
    {
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      if ( this.m_ControllerTargetMddht.TryGetValue( controllerTarget, out MddServiceContainer container ) )
      {
        container.ImddService.UpdateMddService();
      }
    }

    /// <summary>
    /// Number of clients is the number of cookies in the target's container; 0 when no service was
    /// ever created or the last client has unregistered.
    /// </summary>
    public int GetNumberOfRegisteredClients( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget )
    {
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      if ( !this.m_ControllerTargetMddht.TryGetValue( controllerTarget, out MddServiceContainer container ) )
      {
        return 0;
      }
      return container.CookieList.Count;
    }

    /// <summary>
    /// This method returns an instance of an MDDService for the given controller target and registers a new cookie for the caller in the CookieContainer.
    /// If no MDDService exists yet for the controller target, a new one is created. The cookie should be kept by the client of the
    /// MDDService to assure a correct unregistering. Using this method doesn't start the update of an existent MDDService.
    /// </summary>
    /// <param name="controllerTarget">The controller target on which the MDDService should be bound to (could be null if scope is "Library")</param>
    /// <param name="cookie">The cookie registered for the client of the MDDService (int.MaxValue if no MDDService is returned).</param>
    /// <returns>The instance of an MDDService</returns>
    /// <exception cref="ArgumentNullException">Thrown when controllerTarget is null and working context scope is not "Library".</exception>
    /// <exception cref="InvalidOperationException">Thrown if no free cookie is found.</exception>
    public IMDDService CreateSpecificMDDServiceInstance( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, out int cookie )
    {
      // Preset to the sentinel so the Library-scope early return hands out int.MaxValue, which
      // UnRegisterSpecificMDDServiceInstance then accepts silently in that scope.
      cookie = int.MaxValue;
      if ( controllerTarget == null && this.WorkingContext.Scope == "Library" )
      {
        return null;
      }
      if ( controllerTarget == null )
      {
        throw new ArgumentNullException( nameof( controllerTarget ) );
      }

      // Normalizes the passed object to its target, so different objects of the same PLC share one
      // dictionary entry and one service.
      controllerTarget = controllerTarget.GetTarget(); // May not be null at this point!

      // The cookie is taken from the pool before the lookup, so a pool with no free cookies fails
      // before any container is touched.
      cookie = this.m_UsedCookieList.GetCookie();

      if ( int.MaxValue == cookie )
      {
        throw new InvalidOperationException( "No free cookie found!" );
      }
      // Existing service: the new cookie joins its list and the same instance is returned without
      // triggering an update.
      if ( this.m_ControllerTargetMddht.TryGetValue( controllerTarget, out MddServiceContainer container ) )
      {
        container.CookieList.Add( cookie );
        return container.ImddService;
      }
      // First client for this target: a fresh service is built and stored with its first cookie,
      // so the container's cookie count starts at 1.
      IMDDService imddService = this.GetNewMddServiceInstance( controllerTarget );
      this.m_ControllerTargetMddht.Add( controllerTarget, new MddServiceContainer( imddService, cookie ) );
      return imddService;
    }

    public void UnRegisterSpecificMDDServiceInstance( int cookie )
    {
      // 0 is rejected outright; int.MaxValue is the "no service" sentinel and is handled
      // separately below.
      if ( cookie == 0 )
      {
        throw new ArgumentException( "0 is a forbidden value for MDDService cookie!", nameof( cookie ) );
      }
      // The cast to object makes this a plain reference comparison, not an overloaded equality
      // operator.
      if ( (object) this.m_ControllerTargetMddht == null )
      {
        throw new InvalidOperationException( "Detach of MDDServiceFactory already done, please use PreDetach to Unregister!" );
      }
      if ( cookie == int.MaxValue )
      {
        // In Library scope, int.MaxValue is the cookie returned when no service was created, so
        // there is nothing to release.
        if ( "Library" == this.WorkingContext.Scope )
        {
          return;
        }
        throw new InvalidOperationException( "int.MaxValue is a forbidden cookie value for MDDService!" );
      }

      // Searches every container for the cookie; at most one can hold it because cookies are
      // unique across the pool.
      foreach ( KeyValuePair<Siemens.Automation.ObjectFrame.ICoreObject, MddServiceContainer> keyValuePair in this.m_ControllerTargetMddht )
      {
        if ( !keyValuePair.Value.CookieList.Remove( cookie ) )
        {
          continue;
        }
        if ( keyValuePair.Value.CookieList.Count != 0 )
        {
          break;
        }
        // The last client left, so the service container is disposed and its entry removed. The
        // break right after is required: removing from the dictionary while the foreach continues
        // would invalidate the enumerator.
        keyValuePair.Value.Dispose();
        this.m_ControllerTargetMddht.Remove( keyValuePair.Key );
        break;
      }
      // The cookie goes back to the pool even when no container held it, so an unknown cookie is
      // released without error.
      this.m_UsedCookieList.Remove( cookie );
    }

    /// <summary>
    /// Order matters here. The target is locked first, and the validator is created before any
    /// invalidation so it reads the pre-exchange state. Adaptation or full rebuild runs next, then
    /// the hash is stored and subscribers are notified. The target is unlocked only after all of
    /// that, and the library version step runs last, outside the lock.
    /// </summary>
    public void PLCExchange( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, bool securityChanged, VelvoTroVersionInfo sourceVersionInfo )
    {
      if ( controllerTarget == null )
      {
        throw new ArgumentNullException( nameof( controllerTarget ) );
      }
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      // Facilitate the possibility for everyone who leftover references to the to be unloaded libary to drop it.
      this.FireOnLibElementDeletedEvent( controllerTarget );
      // iecplMddAttributeCompatibilityValidator retrieves the PEId from mddService. If done after handling invalidation
      // the pracc contains still uptodate id in case of incompatible plc. Up to now it's unclear if the old mddService contains information in this case
      // better to collect this information upfront
      var validator = new IecplMddAttributeCompatibilityValidator(this.MddPersistentCache);
      // A compatible PLC keeps its blocks and only gets target-dependent adaptation. An
      // incompatible one goes through the full path with block adaptation enabled, which deletes
      // target-bound headers, proxies and library types.
      if (validator.IsCompatible(controllerTarget))
      {
          this.UpdateExchangedObjectHandlingForCompatiblePlc(controllerTarget, securityChanged);
      }
      else
      {
          this.UpdateExchangedObjectHandling( controllerTarget, sourceVersionInfo, true, securityChanged );
      }

      // Stored after the handling so the next exchange compares against the PLC just installed.
      validator.UpdatePlcCompatibilityHash(controllerTarget);
      // updateOnly is false here, marking a real exchange; PLCExchangeUndone raises the same event
      // with true.
      this.FirePlcExchangedEvent( controllerTarget, updateOnly: false );

      // It is save to reenable the dependent components now.
      this.FireLibElementDeletedEvent( controllerTarget );

      this.UpdateInvalidBmcLibVersion(controllerTarget, securityChanged);
    }

    /// <summary>
    /// An undone exchange does no lock, no deletion and no adaptation; it only re-notifies the
    /// library and subscribers with updateOnly set.
    /// </summary>
    public void PLCExchangeUndone( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget )
    {
      if ( controllerTarget == null )
      {
        throw new ArgumentNullException( nameof( controllerTarget ) );
      }
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      this.FirePlcExchangedEvent( controllerTarget, updateOnly: true );
    }

    //--------------------------------------------------------------------------
    public void UpdateExchangedObjectHandling( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, VelvoTroVersionInfo sourceTargetVersionInfo = null, bool doBlockAdaption = false, bool securityChanged = false )
    {
      // Both optional flags default to off, so a bare call only deletes system-provided headers,
      // instruction proxies and library types, flags their users and resets numbering. No block
      // adaptation or invalidation happens in that case.
      if ( controllerTarget == null )
      {
        throw new ArgumentNullException( nameof( controllerTarget ) );
      }
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      Lang.Toolbox.DlcLocater locater =  controllerTarget.DlcLocater();

      // Number storage is reset before any object is deleted or rebuilt for this target.
      locater.GetCommonService<PLInternal.VELVOTROLibraryServiceInternal>().ResetNumberStorage( controllerTarget );
      Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef idXref
        = locater.GetCommonService<Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef>();

      // get all blocks in target
      string queryString = "USING Siemens.Automation.DomainModel \r\n" +
                           "                                      USING Siemens.Welrator.Lang.Model.Blocks \r\n" +
                           "                                      USING Siemens.Automation.ObjectFrame \r\n" +
                           "                                      SELECT block.OBJECTS \r\n" +
                           "                                      FROM OBJECTS(" + controllerTarget.GetObjectType().FullName + ") ta, ta->Siemens.Automation.ObjectFrame.CoreTarget.InverseTarget<CodeBlockData,DataBlockData,UserTypeData,FunctionBlockTemplateData,SystemDatatypeData,IECPLInstructionProxyData> block";

      // Deletions are collected first and run in one batch after the query collection is disposed,
      // so the collection being enumerated is never modified mid-loop.
      var objectsToDelete = new List<Siemens.Automation.ObjectFrame.ICoreObject>( 32 );
      using ( Siemens.Automation.ObjectFrame.ICoreObjectCollection coll
        = controllerTarget.Context.GetCoreObjectCollection( controllerTarget.Context.CreateQuery( queryString ),
                                                            new Siemens.Automation.ObjectFrame.ICoreObject[] { controllerTarget },
                                                            Siemens.Automation.ObjectFrame.CollectionFlag.None ) )
      {
        // Shared across all proxies in this pass, so a block that uses several affected proxies
        // gets SetCheckExternals only once.
        var affectedInstructionProxies = new PEHashSet<Siemens.Automation.ObjectFrame.ICoreObject>();

        foreach ( Siemens.Automation.ObjectFrame.ICoreObject iCoreObj in coll )
        {
          Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objTypeInfo = iCoreObj.GetObjectType();

          // The branches are checked in order and each object takes only the first match. Template
          // and system datatype headers go first, then instruction proxies, then library types
          // (any non-data-block with a nonempty VersionId). Plain code blocks, data blocks and
          // user types are adapted only when doBlockAdaption is true.
          if ( objTypeInfo.Id == FunctionBlockTemplateData.TypeId || objTypeInfo.Id == SystemDatatypeData.TypeId )
          {
            // Headers of static system function blocks or absolete UDTs are always deleted
            // and afterwards recreated in the plc, so any PLC exchange should cause, that
            // the header is deleted completely!
            objectsToDelete.Add( iCoreObj );

          }
          else if ( objTypeInfo.Id == IECPLInstructionProxyData.TypeId )
          {
            // The IECPLInstructions are only delivered with new blocks, so after exchanging
            // they are not available anymore!
            objectsToDelete.Add( iCoreObj );

            // Check the blocks, which uses this instructions, because they have to be generated!
            if ( !iCoreObj.HasLinks( Siemens.Automation.ObjectFrame.CoreObject.DerivesTo ) )
            {
              foreach ( Siemens.Automation.ObjectFrame.ICoreObject obj in idXref.DetermineUsagesOfInstructionProxy( iCoreObj ) )
              {
                if( affectedInstructionProxies.Add( obj ) )
                {
                  obj.SetCheckExternals( true );
                }
              }
            }
          }
          // after deletion of some headers (UDTs and FBTs) which are derived from system provided
          // stuff (IECPLInstructionProxies) we have to recreate also the derived stuff!
          else if ( !objTypeInfo.IsTypeOf( DataBlockData.FullName )
                    && iCoreObj.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId != Guid.Empty )
          {
            //it is a lib type -> delete it and rebuild it again
            objectsToDelete.Add( iCoreObj );

            Siemens.Automation.ObjectFrame.ICoreObject source = iCoreObj.GetLinkedObject( Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom );
            // Null-conditional: a library type with no IsDerivedFrom link compares null against
            // the proxy type id, so no usages are flagged.
            if ( source?.GetObjectType().Id == IECPLInstructionProxyData.TypeId )
            {
              foreach ( Siemens.Automation.ObjectFrame.ICoreObject obj in idXref.DetermineUsagesOfInstructionProxy( source ) )
              {
                if( affectedInstructionProxies.Add( obj ) )
                {
                  obj.SetCheckExternals( true );
                }
              }
            }
          }
          else if ( doBlockAdaption )
          {

            if ( objTypeInfo.IsTypeOf( CodeBlockData.FullName ) ||
                 objTypeInfo.IsTypeOf( DataBlockData.FullName ) ||
                 objTypeInfo.IsTypeOf( UserTypeData.FullName ) )
            {
              // The adaptation receives the negation of securityChanged; the same argument is
              // passed in the compatible-PLC path.
              this.BlockUtilsAdaptation.DoTargetDependentAdaptation( iCoreObj, !securityChanged );
              // Runs after the adaptation with the source version info; with a null version info,
              // as in the default call, that null is forwarded unchanged.
              this.ResetBlockInterfaceOffsets( sourceTargetVersionInfo, objTypeInfo, iCoreObj );

              IIECPLObject iecplObj = IecplUtilities.GetIECPLObject( iCoreObj );
              if ( iecplObj != null )
              {
                // Marks the object as moved to a changed target, invalidates its state so it must
                // be rebuilt, and resets its property page description; objects without an IECPL
                // wrapper skip all three.
                InternalUtilities.SetControllerTargetChanged( iecplObj, true );
                iecplObj.ObjectState.Invalidate();
                InternalUtilities.ResetPropertyPageDescription( iecplObj );
              }
            }
          }
        }
      }

      // DeleteObjects is skipped entirely when nothing was collected.
      if ( objectsToDelete.Count != 0 )
      {
        controllerTarget.Context.DeleteObjects( objectsToDelete.ToArray() );
      }

      VELVOTROInfo plcInfo = IecplUtilities.GetTargetInfo( controllerTarget );
      // For an offline target the next build level is raised to recreating proxies, since this
      // pass may have deleted them.
      if ( plcInfo.IsOffline )
      {
        ProgramInformation.SetNextBuildLevel( plcInfo, NextBuildLevel.RecreateProxies );
      }

      NotifyAlarmingForDeviceChange( controllerTarget, locater );
    }

    /// <summary>
    /// Lighter path for a compatible PLC. Only code blocks, data blocks and user types are adapted.
    /// Nothing is deleted, no interface offsets are reset and no object is invalidated, but the
    /// alarm notification is still sent.
    /// </summary>
    public void UpdateExchangedObjectHandlingForCompatiblePlc(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget,   bool securityChanged = false )
    {
      if( controllerTarget == null )
      {
        throw new ArgumentNullException( nameof( controllerTarget ) );
      }
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      Lang.Toolbox.DlcLocater locater = controllerTarget.DlcLocater();
      // get all blocks in target
      string queryString = "USING Siemens.Automation.DomainModel \r\n" +
                           "                                      USING Siemens.Welrator.Lang.Model.Blocks \r\n" +
                           "                                      USING Siemens.Automation.ObjectFrame \r\n" +
                           "                                      SELECT block.OBJECTS \r\n" +
                           "                                      FROM OBJECTS(" + controllerTarget.GetObjectType().FullName + ") ta, ta->Siemens.Automation.ObjectFrame.CoreTarget.InverseTarget<CodeBlockData,DataBlockData,UserTypeData> block";

      using( Siemens.Automation.ObjectFrame.ICoreObjectCollection coll 
        = controllerTarget.Context.GetCoreObjectCollection( controllerTarget.Context.CreateQuery( queryString ), 
                                                            new Siemens.Automation.ObjectFrame.ICoreObject[] { controllerTarget },
                                                            Siemens.Automation.ObjectFrame.CollectionFlag.None ) )
      {
        foreach( Siemens.Automation.ObjectFrame.ICoreObject iCoreObj in coll )
        {
           this.BlockUtilsAdaptation.DoTargetDependentAdaptation( iCoreObj, !securityChanged);
        }
      }

      NotifyAlarmingForDeviceChange( controllerTarget, locater );

    }

    #endregion
    #region "Private/Protected methods"

    /// <summary>
    /// Chooses the block class by exact type id; a type that matched IsTypeOf in the caller but has
    /// a different exact id, or matches none of the three ids, gets no reset.
    /// </summary>
    private void ResetBlockInterfaceOffsets( VelvoTroVersionInfo sourceVersionInfo,
                                             Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo type,
                                             Siemens.Automation.ObjectFrame.ICoreObject iCoreObj )
    {
      if ( type.Id == CodeBlockData.TypeId )
      {
        // For code blocks the block class comes from the object itself, because code blocks span
        // several block types.
        this.BlockUtilsAdaptation.ResetBlockInterfaceOffsets( sourceVersionInfo, iCoreObj, iCoreObj.GetBlockType() );
      }
      if ( type.Id == DataTypeData.TypeId )
      {
        this.BlockUtilsAdaptation.ResetBlockInterfaceOffsets( sourceVersionInfo, iCoreObj, Lang.Types.DOLExternal.TypeSystem.BlockClass.DataType );
      }
      if ( type.Id == DataBlockData.TypeId )
      {
        this.BlockUtilsAdaptation.ResetBlockInterfaceOffsets( sourceVersionInfo, iCoreObj, Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlock );
      }
    }

    private IMDDService GetNewMddServiceInstance( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget )
    {
      InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget( controllerTarget, nameof( controllerTarget ) );

      // Each new service is bound to one target and shares the factory's persistent cache.
      return new MddService( this.MddPersistentCache, controllerTarget );
    }

    private static void NotifyAlarmingForDeviceChange( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, Lang.Toolbox.DlcLocater dlcLocater )
    {
      Automation.CommonServices.ICommandProcessor cp = dlcLocater.GetCommonService<Automation.CommonServices.ICommandProcessor>();
      // The notification is a command created by name and executed on the target's command
      // processor, with the exchanged target as its only command object.
      Automation.CommonServices.ICommand ntf = cp.CreateCommand( "AlarmService.DeviceChange" );
      ntf.CommandObjects = new Siemens.Automation.ObjectFrame.ICoreObject[] { controllerTarget };
      cp.Execute( ntf );
    }

    private void UpdateInvalidBmcLibVersion( Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, bool securityChanged )
    {
      // Only relevant when the security settings have changed.
      if ( !securityChanged )
      {
        // only relevant if the security settings have changed
        return;
      }

      // Applies only to the one PLC family string matched here; all other families return without
      // change.
      if ( LCSDefines.GetLibraryPLCFamily( controllerTarget ).Equals( "S71200" ) )
      {
        const string visualizationLibHwConfigFwRevisionValid = "V3";
        // Ordinary string comparison of the upper-cased firmware text against "V4". For example,
        // "v4.2" becomes "V4.2", which compares as not less than "V4", so processing continues;
        // firmware below that leaves the library version untouched.
        if ( controllerTarget.GetAttributeSet<Siemens.Welrator.HwConfiguration.Model.IDeviceItemData>().FwVersion.ToUpperInvariant().CompareTo( "V4" ) < 0 )
        {
          return;
        }

        Guid visualizationLibGuid = new Guid( "0F5539A7-4DFE-4B0D-BCF5-0789CAE35AA2" );

        ILibraryVersionServiceInternal dlc = this.WorkingContext.LoadDlc<ILibraryVersionServiceInternal>( "Siemens.Welrator.PlcLanguages.BlockLogic.LibraryVersionService" );
        string visuLibCurrentVersion = dlc.GetVisualizationLibDisplayVersionByLibGuid( controllerTarget, visualizationLibGuid );
        if ( string.IsNullOrEmpty( visuLibCurrentVersion ) )
        {
          // visualization library is not included, nothing to do here
          return;
        }

        // String comparison against "V3". For example, a current version of "V2.1" compares below
        // "V3", so "V3.0" is stored for that library; a version of "V3" or above is left as is.
        if ( visuLibCurrentVersion.CompareTo( visualizationLibHwConfigFwRevisionValid ) < 0 )
        {
          dlc.StoreLibDisplayVersionForLibGuid( controllerTarget, visualizationLibGuid, visualizationLibHwConfigFwRevisionValid + ".0", true );
        }
      }
    }

    #endregion

    #endregion
  }
}
