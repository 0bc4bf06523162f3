/*
 * Collects created, changed and deleted idents in a pending change set, and on Flush hands a
 * snapshot of that set to a flush handler that writes through the XML part storage. The handler
 * calls back through the flush-environment members to update symbols. While a flush runs, the
 * handler field stays set, so a Flush call made during that time adds its changes to the running
 * handler instead of starting a new one. Shutdown reports any leftover buffered changes or dirty
 * stored idents by throwing. Queries by type or RefId pass straight to the XML storage, the
 * deep-check flag lives as an expando attribute on the ident manager's root object, and subtype
 * lists are cached in a static dictionary shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.CommandHandling;
using Siemens.Automation.Utilities.Statistics;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Flush;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal
            sealed
            class IdentStorageManager : IIdentStorageManager, IIdentManagerTypeLibrary, IIdentStorageRepository, IIdentChangeHandling, IIdentStorageFlushEnvironment
    {
        #region FlushCheckResult

        /// <summary>
        /// Result of the shutdown check: either a shared no-problem instance, or a not-flushed
        /// condition with a readable report.
        /// </summary>
        private
                sealed
                class FlushCheckResult
        {
            #region Instance Creation Interface

            private FlushCheckResult ( GeneralCondition result, string msg = null )
            {
                m_Result = result;
                m_Msg = msg;
            }

            internal static FlushCheckResult From ( IDictionary <IIdent, string> d )
            {
                // Null and empty both mean nothing is pending and return the same shared instance,
                // so callers compare Result rather than references or messages.
                if ( d == null || d.Count == 0 ) { return _successInstance; }

                StringBuilder sb = new StringBuilder () ;

                sb.AppendLine ( "Ident flush problems:" )  ;
                // The report is a header line plus one tab-indented line per ident, for example
                // "\tX: deleted" or "\tY: deleted, dirty: ...".
                foreach ( var kvp in d ) { sb.AppendLine ( "\t" + kvp.Key + ": " + kvp.Value ) ; }

                return new FlushCheckResult ( GeneralCondition . NotFlushedIdentsDetected, sb . ToString () ) ;
            }

            private static readonly FlushCheckResult _successInstance = new FlushCheckResult ( GeneralCondition.NoProblem ) ;

            #endregion Instance Creation Interface

            #region Public Interface

            internal GeneralCondition Result { get { return m_Result; } }

            public string Msg { get { return m_Msg; } }

            internal enum GeneralCondition
            {
                NoProblem                  = 0,
                NotFlushedIdentsDetected       ,
            }

            #endregion Public Interface

            #region Attributes

            private readonly GeneralCondition m_Result;
            private readonly string m_Msg;

            #endregion Attributes
        }

        #endregion FlushCheckResult

        #region Attributes

        private readonly IIdentManagerPrivate                                        m_IdentManager     ;
        private readonly IIdentXmlStorageManager                                     m_XmlPartStorage   ;
        private readonly ISymbolUpdate                                               m_SymbolUpdate     ;
        /// <summary>
        /// Pending changes since the last flush; Flush copies it and then clears it, so buffering
        /// during a flush starts from empty sets.
        /// </summary>
        private readonly IdentStorageChangesToFlush                                  m_ChangesToFlush   ;
        /// <summary>
        /// Non-null only while a top-level Flush is running; this is how Flush tells a nested call
        /// from a fresh one.
        /// </summary>
        private          IdentStorageFlushHandler                                    m_FlushHandler     ;

        /// <summary>
        /// A one-element array reused by UnbufferIdentForChange to pass a single ident to
        /// ExceptWith without a new allocation per call.
        /// </summary>
        private static readonly IIdent[] _dummy = new IIdent[1] ;
        /// <summary>
        /// Cache of subtype lists keyed by ident type, filled lazily by GetSubtypesOf and never
        /// cleared.
        /// </summary>
        private static readonly IDictionary <Type, IEnumerable <Type>>
                                                                                     adf = new Dictionary <Type, IEnumerable <Type>> () ;

        private static readonly IdentManagerTypeTree TypeTree = new IdentManagerTypeTree () ;

        #endregion Attributes

        #region Instance Creation Interface

        public IdentStorageManager ( IIdentManagerPrivate identManager, IIdentXmlStorageManager ixsm, ISymbolUpdate symbolUpdate )
        {
            // Each dependency is required, and a null argument throws before any state is set up.
            m_IdentManager          = identManager  ??  throw new ArgumentNullException ( "identManager"  ) ;
            m_XmlPartStorage        = ixsm          ??  throw new ArgumentNullException ( "ixsm"          ) ;
            m_SymbolUpdate          = symbolUpdate  ??  throw new ArgumentNullException ( "symbolUpdate"  ) ;

            FlushCount        = 0 ;
            m_ChangesToFlush  = new IdentStorageChangesToFlush ();
        }

        public void TEMPORARY_ReloadFILCMeta()
        {
            XmlStorageManager.ReloadFILCMeta();
        }

        #endregion Instance Creation Interface

        #region IIdentStorageManager

        #region IIdentStorageManager.Xml loading/unloading

        public void UnloadContent_XmlPartStorage() { m_XmlPartStorage . UnloadContent (); }

        public void PerformFullLoad()
        { m_XmlPartStorage . LoadContent ( IfAlreadyLoadedThen . DontReload ); }

        #endregion IIdentStorageManager.Xml loading/unloading

        #region IIdentStorageManager.Buffered Ident Handling

        public void BufferIdentForCreation ( IIdent ident )
        {
            if ( ident == null ) { throw new ArgumentNullException ( "ident" ); }

            m_ChangesToFlush . CreatedIdents . Add ( ident ) ;
        }

        public void BufferIdentForChange ( IIdent ident )
        {
            if ( ident == null ) { throw new ArgumentNullException ( "ident" ); }

            // implicitly detects duplicates
           m_ChangesToFlush . ChangedIdents . Add ( ident ) ;
        }

        public void UnbufferIdentForChange ( IIdent ident )
        {
            if ( ident == null ) { throw new ArgumentNullException ( "ident" ); }

            // The shared array now holds this ident, so ExceptWith removes just this one entry
            // from the changed set.
            _dummy [ 0 ] = ident ;

            m_ChangesToFlush . ChangedIdents . ExceptWith ( _dummy ) ;
        }

        public void BufferIdentForDeletion ( IIdent ident )
        {
            // The cast below throws InvalidCastException for an ident that does not implement
            // IIdentPrivate, after the ident is already in the deleted set.
            if ( ident == null ) { throw new ArgumentNullException ( "ident" ); }

            // implicitly detects duplicates
            m_ChangesToFlush. DeletedIdents . Add ( ident ) ;

            ((IIdentPrivate)ident) . SetDeletedState ( true );
        }

        public bool IsIdentBufferedForDeletion ( IIdent ident )
        {
            return m_ChangesToFlush . DeletedIdents . Contains ( ident );
        }

        #endregion IIdentStorageManager.Buffered Ident Handling

        #region IIdentStorageManager.Access to loaded Dataset

        /// <summary>
        /// Because this is an iterator, the storage usability check inside
        /// GetIdentsStoredInXmlExclusive runs only when enumeration starts, not when the method is
        /// called.
        /// </summary>
        public IEnumerable<IIdent> GetStoredIdents()
        {
            foreach ( IIdent ident in GetIdentsStoredInXmlExclusive () ) { yield return ident ; }
        }

        private IEnumerable <IIdent> GetIdentsStoredInXmlExclusive ()
        {
            // When the XML part storage cannot be used in the current context, callers see an
            // empty sequence rather than an error.
            if ( m_XmlPartStorage . CheckCanUseXmlPartStorage ( m_IdentManager.Context ) )
                 return m_XmlPartStorage.AllIdents () ;
            else return Enumerable . Empty <IIdent> () ;
        }

        #endregion IIdentStorageManager.Access to loaded Dataset

        #region IIdentStorageManager.Flush related handling

        public void Flush ()
        {
            // A call with nothing pending returns early and leaves FlushCount unchanged.
            if ( ! m_ChangesToFlush . ContainsChangesToFlush () ) { return; }
            FlushCount++;
            // The copy is taken before ClearDirtyBuffers, so the handler works on a fixed snapshot
            // while new buffering goes into the emptied live sets.
            IdentStorageChangesToFlush changesToFlush = new IdentStorageChangesToFlush(m_ChangesToFlush);

            ClearDirtyBuffers ();
            if ( m_FlushHandler == null )
            {
                // The handler gets this instance as its environment, so symbol updates and nested
                // flushes during its run come back here.
                m_FlushHandler  =  new IdentStorageFlushHandler ( m_XmlPartStorage, this );
                try
                {
                    m_FlushHandler . AddChangesToFlush ( changesToFlush );
                    m_FlushHandler . Flush ();
                }
                finally
                {
                    // Reset after the run, also when the handler throws, so the next top-level
                    // flush builds a new handler.
                    m_FlushHandler  =  null;
                }
            }
            else
            {
                //a flush that is triggered while another flush is running adds its changes to the running flush handler
                m_FlushHandler . AddChangesToFlush ( changesToFlush );
            }
        }

        /// <summary>
        /// Predicate for RefId validation: a RefId counts as present when the ident manager
        /// resolves it to an ident.
        /// </summary>
        private bool PresentFunc ( RefId refid )
        {
            return  m_IdentManager . Get ( refid ) != null ;
        }

        public void ClearDirtyBuffers()
        {
            m_ChangesToFlush . Clear () ;
        }

        #endregion IIdentStorageManager.Flush related handling

        #region IIdentStorageManager.Maintenance Functions

        /// <summary>
        /// Intended as the last check before the ident manager goes away; any pending created,
        /// deleted or dirty ident turns into an exception.
        /// </summary>
        public void Shutdown ()
        {
            FlushCheckResult fcr = CheckForNotFlushedChanges () ;

            if ( fcr.Result != FlushCheckResult.GeneralCondition.NoProblem )
            {
                string msg  =  m_IdentManager . Context . InternalDebugIdentification ;
                // The message combines the context's debug identification with the per-ident
                // report from FlushCheckResult.
                throw new IdentStorageManagerException ( "At point of IdentManager shutdown not persisted changes are available. This indicates a transaction problem in IdentManager. Host=" + msg + Environment . NewLine + fcr . Msg ) ;
            }
        }

        #endregion IIdentStorageManager.Maintenance Functions

        #region IIdentStorageManager.External Link Handling

        public void SynchronizeExternalLinkOfIdent( IIdent identBl, bool isRelevantForNotifications )
        {
            // The direct cast requires the concrete DOL.IdentBl.Ident type, and any other IIdent
            // implementation throws InvalidCastException here.
            var identBlConcrete = (DOL.IdentBl.Ident) identBl ;

            XmlStorageManager . SynchronizeExternalLinkOfIdent ( identBlConcrete, isRelevantForNotifications ) ;
        }

        #endregion IIdentStorageManager.External Link Handling

        #endregion IIdentStorageManager

        #region IIdentStorageManagerInternal

        internal IIdentXmlStorageManager XmlStorageManager { get { return m_XmlPartStorage; } }

        internal int ChangedIdentsCount { get { return m_ChangesToFlush . ChangedIdents . Count; } }
        internal int CreatedIdentsCount { get { return m_ChangesToFlush . CreatedIdents . Count; } }
        internal int DeletedIdentsCount { get { return m_ChangesToFlush . DeletedIdents . Count; } }

        /// <summary>
        /// Counts only flushes that had changes to write, including nested ones that were merged
        /// into a running handler.
        /// </summary>
        internal int  FlushCount { get ; private set ; }

        #endregion IIdentStorageManagerInternal

        #region IIdentStorageRepository

        public void EnsureDataIsLoaded_OfAllXmlParts()
        {
            m_XmlPartStorage . EnsureDataIsLoaded_OfAllXmlParts ();
        }

        public bool IsDeepCheckRequired
        {
            get
            {
                // When the attribute has never been set on the root object, false is returned.
                return m_IdentManager . IdentManagerRootObject . GetExpandoAttribute ( "IsDeepCheckRequired", false ) ;
            }
            set
            {
                m_IdentManager . IdentManagerRootObject . SetExpandoAttribute ( "IsDeepCheckRequired", value ) ;
            }
        }

        #endregion IIdentStorageRepository

        #region IIdentStorageflushEnvironment

        void IIdentStorageFlushEnvironment.UpdateSymbolsForIdentCreation ( IList<IIdent> createdIdents )
        { m_SymbolUpdate . UpdateSymbolsForIdentCreation ( createdIdents ); }
        void IIdentStorageFlushEnvironment.UpdateSymbolsForIdentDeletion ( IList<IIdent> deletedIdents )
        { m_SymbolUpdate . UpdateSymbolsForIdentDeletion ( deletedIdents ); }
        void IIdentStorageFlushEnvironment.UpdateSymbolsForIdentUsageChange ( IList<IIdent> changedIdents )
        { m_SymbolUpdate . UpdateSymbolsForIdentUsageChange ( changedIdents ); }

        public void BufferNamespaceOfContextObjectChange()
        {
            m_ChangesToFlush.ContextObjectNamespaceChanged = true;
        }

        #endregion IIdentStorageflushEnvironment

        #region IIdentManagerTypeLibrary

        /// <summary>
        /// Deferred like GetStoredIdents: the storage is queried only when enumeration begins.
        /// </summary>
        public IEnumerable <IIdent> IdentsByType ( Type identType, bool includeIdentSubtypes )
        {
            foreach ( var ident in m_XmlPartStorage . IdentsByType ( identType, includeIdentSubtypes ) ) { yield return ident ; }
        }

        #region IIdentStorageManagerInternal(duplicates)

        public IIdent IdentByRefId ( RefId refId ) { return m_XmlPartStorage . IdentByRefIdent ( refId ) ; }

        public string GetStoredNamespaceOfContextObject() { return m_XmlPartStorage.StoredNamespaceOfContextObject; }

        public bool IsProjectConvertContextSet() { return GlobalContext . CurrentContext == OperationContext . SymbolConversion; }

        public bool IsStoringOfXmlAllowed() { return m_XmlPartStorage.CheckCanUseXmlPartStorage ( m_IdentManager.Context ); }

        #endregion IIdentStorageManagerInternal(duplicates)

        #endregion IIdentManagerTypeLibrary

        #region IIdentChangeHandling

        public void UpdateBlAfterFinishedFlush()
        {
            // The flag is cleared only when the current transaction allows it; the permission
            // itself is then always revoked, so each later reset needs a fresh grant.
            if (m_IdentManager . CanDeepCheckRequiredFlagBeResetInThisTransaction)
            {
                IsDeepCheckRequired = false ;
            }
            m_IdentManager . CanDeepCheckRequiredFlagBeResetInThisTransaction = false;
        }

        #endregion IIdentChangeHandling

        #region IIdentStorageRelink

        public bool TryRelinkIdentFromSourceToTarget(IIdent ident, ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            // Only the ident and the target object are passed to the helper.
            return TypeLibraryHelper.TryRelinkIdentFromSourceToTarget(ident, targetCoreObject);
        }

        public IEnumerable<IIdent> GetTypeOperandIdentsLinkedToSpecificObject(ICoreObject linkTarget)
        {
            var typeOperandIdentsLinkedToSpecificObject = new List<IIdent>();

            // The true argument includes subtypes, so every ident assignable to ITypeOperand is
            // examined.
            foreach (var identBl in m_IdentManager.GetIdentsByType<ITypeOperand>(true))
            {
                var linkedObjectAsCoreObject = identBl.GetBlockBL()?.CoreObject;

                // Idents without a block or without a core object behind it are skipped, and the
                // rest match when Equals holds against linkTarget.
                if (linkedObjectAsCoreObject == null|| !linkedObjectAsCoreObject.Equals(linkTarget))
                    continue;
                typeOperandIdentsLinkedToSpecificObject.Add(identBl);
            }

            // The result is built eagerly into a list, so later changes to the ident manager do
            // not alter it.
            return typeOperandIdentsLinkedToSpecificObject;
        }

        #endregion IIdentStorageRelink

        #region CheckFlush / Shutdown

        private FlushCheckResult CheckForNotFlushedChanges()
        {
            IDictionary <IIdent, string> d  =  null ;

            // An ident that was both created and deleted since the last flush cancels out and is
            // not reported; a deleted ident that was not created here is reported as "deleted".
            foreach ( var v in m_ChangesToFlush . DeletedIdents)
            {
                // is usually a valid use case, but enough to confuse consistency checks
                if ( ! m_ChangesToFlush.CreatedIdents . Contains ( v ) )
                {
                    if ( d == null ) { d = new Dictionary <IIdent, string> () ; }
                    d . Add ( v, "deleted" ) ;
                }
            }

            // Every stored ident that implements IIdentPrivate and is still dirty is reported
            // together with its dirty attributes.
            foreach ( IIdent v in GetStoredIdents())
            {
                var f = v as IIdentPrivate;
                if ( f != null  &&  f . IsDirty )
                {
                    if ( d == null ) { d = new Dictionary <IIdent, string> () ; }
                    // An ident already recorded as "deleted" above, for example a stored dirty
                    // ident that is also buffered for deletion, keeps that reason with the dirty
                    // state appended.
                    d [ v ] = d . ContainsKey ( v ) ? d [ v ] + ", dirty: " + f.DirtyAttributes : "dirty: " + f.DirtyAttributes;
                }
            }

            // The created-and-deleted case is excluded here as well, so only idents that were
            // created and not deleted are reported as "added".
            foreach ( var v in m_ChangesToFlush.CreatedIdents.Where ( v => ! (m_ChangesToFlush.DeletedIdents.Contains ( v ) ) ) )
            {
                if ( d == null ) { d = new Dictionary <IIdent, string> () ; }
                d.Add ( v, "added" ) ;
            }

            // With nothing found, d stays null and From returns the shared no-problem result.
            return FlushCheckResult.From ( d ) ;
        }

        #endregion CheckFlush / Shutdown

        #region CheckDataConsistency

        public CheckResult CheckDataConsistency()
        {
            // Checks the stored RefIds against PresentFunc first, then runs the storage's own
            // consistency check, and merges both results into one CheckResult.
            var crdrip = m_XmlPartStorage . PerformValidation_OnStoredRefIds_InsideFixedIndexHandling ( PresentFunc ) ;
            var crc    = m_XmlPartStorage . CheckConsistency ();
            return CheckResult . Merge ( new[] { crdrip, crc } );
        }
        #endregion

        #region StatisticsData

        public IIdentManagerStorage_Statistics CalculateStatistics()
        {
            // Wraps the XML storage statistics in the storage statistics type that callers
            // receive.
            return new IdentManagerStorage_Statistics ( XmlStorageManager.CalculateStatistics () );
        }

        #endregion

        #region public interface IIdentStorageManager


        public void CheckFixedIndexLinkCollectionIntegrity ( DOL.Workflow.IdentManager identManager )
        {
            // The check logic is created through a factory loaded by name from the working
            // context's DLC manager, using a null logger, so only the boolean outcome is kept.
            var result =
                    ( (IIMCheckConsistencyLogicFactory) identManager . WorkingContext . DlcManager
                           . Load ( "PlcLanguages.IdentManager.IMCheckConsistencyLogicFactory" ) )
                           . CreateIMCheckConsistencyLogic ( CheckConsistencyLogger . NullLogger, identManager )
                           . CheckFixedIndexLinkCollections ( false ) ;
            if (!result)
            {
                // A false result becomes an IdentManagerException and no further details are
                // given.
                throw new IdentManagerException("FixedIndexLinkCollections are not consistent");
            }
        }

        #endregion public interface IIdentStorageManager

        #region public interface IdentTypeTree

        /// <summary>
        /// The first call for a type computes its child types from TypeTree and stores them in adf,
        /// and later calls return the cached sequence.
        /// </summary>
        static internal IEnumerable <Type> GetSubtypesOf ( Type identType )
        {
            if ( ! adf . ContainsKey ( identType ) )
            {
                IEnumerable <Type> subtypes  =  GetSubtypesOfCore ( identType );
                adf . Add ( identType, subtypes );
            }
            return  adf [ identType ];
        }

        static private IEnumerable<Type> GetSubtypesOfCore(Type identType)
        {
            // The false argument is passed to GetChildNodes together with the node that TypeTree's
            // Nodes indexer returns for the type.
            return TypeTree.Nodes[identType].GetChildNodes(false);
        }

        #endregion public interface IdentTypeTree
    }
}
