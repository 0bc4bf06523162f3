/*
 * Provides an ident manager that works only with temporary idents. Every repository search passes
 * IncludeOnlyTemporaries, so persistent idents never show up in its results. Init creates a
 * TmpIdentFactory before the base initialization and creates a dictionary facade afterwards if
 * none is set. Purge clears the dictionary and restarts the factory's temporary reference ids at
 * the id the purge returns.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentManagerProxy;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
  /// <summary>
  /// Implementation of temporary IdentManager. Temporary means all idents are temporary ones.
  /// </summary>
  internal class TmpIdentManager : BaseIdentManager, ITmpIdentManagerInternal, ITmpIdentManager
  {
    #region construction

    /// <summary>
    /// Null when the factory is not a TmpIdentFactory. Init assigns one when no factory exists.
    /// </summary>
    internal TmpIdentFactory MyIdentFactory
    {
      get { return m_IdentFactory as TmpIdentFactory; }
    }

    internal TmpIdentManagerProxy TmpIdentManagerProxy { get; private set; }

    public TmpIdentManager(ICoreObject theBlock, TmpIdentManagerProxy tmpIdentManagerProxy, Func<IRequiredServices_ForBaseIdentManager> getRequiredServicesFunc)
      : base( theBlock, getRequiredServicesFunc)
    {
			TmpIdentManagerProxy = tmpIdentManagerProxy;
		}

    #endregion construction

    #region ITmpIdentManager Members

    /// <summary>
    /// Explicit interface access fails when the manager is in read-only mode, and it yields null if
    /// the factory does not implement ITmpIdentFactory.
    /// </summary>
    ITmpIdentFactory ITmpIdentManager.IdentFactory
    {
      get
      {
        this.EnsureNotInReadOnlyMode();
        return this.m_IdentFactory as ITmpIdentFactory;
      }
    }

    public int FindIdentByName( string identName, OperandScope scope )
    {
      this.EnsureNotInReadOnlyMode( );

      // Returns the repository's int result for the name, searched among temporaries in the given
      // scope only.
      return this.IdentRepository.FindIdentByName( identName, scope, IdentSearchMode.IncludeOnlyTemporaries);
    }

    public List<ISimpleAccess> FindSimpleAccess( uint bitAddress, OperandWidth width, OperandRange range )
    {
      // This search makes no read-only check before querying the repository.
      return this.IdentRepository.FindSimpleAccess( bitAddress, width, range, IdentSearchMode.IncludeOnlyTemporaries );
    }

    public List<IGlobalAccess> FindGlobalAccess( int dbNumber, UInt32 absOffset, OperandWidth width, AccessModifier modifier )
    {
      this.EnsureNotInReadOnlyMode();
      return this.IdentRepository.FindGlobalAccess( dbNumber, absOffset, width, modifier, IdentSearchMode.IncludeOnlyTemporaries );
    }

    public IEnumerable<IIdent> GetIdentsByType( Type identType, bool deep )
    {
      return this.IdentRepository.GetIdentsByType( identType, deep, IdentSearchMode.IncludeOnlyTemporaries );
    }

    #endregion ITmpIdentManager Members

    #region ITmpIdentManagerInternal

    ITmpIdentFactoryInternal ITmpIdentManagerInternal.IdentFactory
    {
      get
      {
        this.EnsureNotInReadOnlyMode();

        return this.m_IdentFactory as ITmpIdentFactoryInternal;
      }
    }

    public int FindIdentByName( string identName, OperandScope scope, bool decorateName )
    {
      this.EnsureNotInReadOnlyMode( );

      // Same as the two-argument overload, except that decorateName is passed through to the
      // repository.
      return this.IdentRepository.FindIdentByName( identName, scope, decorateName, IdentSearchMode.IncludeOnlyTemporaries );
    }

    #endregion ITmpIdentManagerInternal

    #region IBaseIdentManagerInternal

    public override void Purge()
    {
      this.EnsureNotInReadOnlyMode();

      // The id returned by the purge becomes the factory's next temporary reference id, so new
      // temporary idents continue from there.
      int nextIdToUse = this.IdentDictionaryFacade.Purge();
      this.MyIdentFactory.ResetTempRefIdProvider( nextIdToUse );
    }

    #endregion IBaseIdentManagerInternal

    #region protected methods

    protected override void Init( )
    {
      // A manager that is already fully initialized is left alone.
      if ( this.m_IdentManagerInitState != InitializationState.Full )
      {
        // The factory is created before base.Init, so the base initialization already works with a
        // TmpIdentFactory, and an existing factory is kept.
        if ( ( this.m_IdentFactory == null ) )
        {
          this.m_IdentFactory = new TmpIdentFactory( this, this.m_AlarmService );
        }

        base.Init( );

        // The dictionary facade is created only after base.Init, and only when base initialization
        // did not already set one.
        if ( !this.IsDictionaryFacadeInitialized )
        {
          this.IdentDictionaryFacade = new IdentDictionaryFacade( this.IdentDictionaryFacade_IsPersistent );
        }
      }
    }

    internal override IEnumerable<IIdent> GetEnumeratorForFindBlockInterfaceInfo( bool searchForTemp )
    {
      // Only a search for temporaries is supported, and passing false throws
      // NotSupportedException.
      if ( !searchForTemp ) throw new NotSupportedException();

      return this.IdentDictionaryFacade.GetEnumeratorForTemporaryIdents( typeof( IBlockInterfaceInfo ), false);
    }

    #endregion protected methods

    public override ISimpleAccess FindSimpleAccessByLinkedTag(ICoreObject linkedTag, AccessModifier accessModifier, SimpleAccessModifier simpleAccessModifier)
    {
      // Always returns null, so this manager never resolves a simple access from a linked tag.
      return null;
    }
  }
}
