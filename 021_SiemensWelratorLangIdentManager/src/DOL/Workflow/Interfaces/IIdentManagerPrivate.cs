using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces
{
    /// <summary>
    /// Ident Manager Private interface
    /// </summary>
    /// <remarks>This interface incorporates all necessary interfaces of the ident manager needed within the 
    /// application scope, but which are explicitly not exposed to other packages</remarks>
    /// 
    internal interface IIdentManagerPrivate : IBaseIdentManagerPrivate, ICompileIdentManagerInternalBase
    {
        /// <summary>
        /// The notification handler to be used for the current ident manager context. This may
        /// be the local notification manager of this instance (if the ident manager is operational
        /// to compile a block), or the base ident managers notification handler (in case of a 
        /// procedural ident manager instance to perfrom the read-only operations in a block processing).
        /// Iunstead of deciding this  depending on the readOnlyMode in various places of the system
        /// </summary>
        IIdentEventDispatcher ActiveEventDispatcher { get; }
        /// <summary>
        /// Returns the dispatcher the created-ident event was routed to, so the caller keeps using
        /// that same dispatcher for further events of this creation.
        /// </summary>
        IIdentEventDispatcher OnIdentCreated(Automation.ObjectFrame.Notification.NotificationType notificationType,
            IIdent createdIdent);

        /// <summary>
        /// Factory for idents created within this ident manager instance.
        /// </summary>
        IBaseIdentFactoryPrivate MyIdentFactory { get; }

        /// <summary>
        /// Notification manager owned by this instance; ActiveEventDispatcher may point past it to
        /// the base manager's handler when running read-only.
        /// </summary>
        IIdentLocalNotificationManagerPrivate MyNotificationManager { get; }

        /// <summary>
        /// Factory method: Every instance of the IdentManager needs its own instance of the IIdentEventDispatcher
        /// otherwise it would be impossible to send the events asynchronously
        /// </summary>
        /// <returns>new instance of IIdentEventDispatcher</returns>
        IIdentEventDispatcher CreateNewDispatcher();

        /// <summary>
        /// Ident manager event provider.
        /// </summary>
        IdentManagerEvents IdentManagerEventProvider { get; }

        /// <summary>
        /// Context of the current compile or lookup session; shares its type with the Context
        /// property of the base interface.
        /// </summary>
        IIdentManagerContextInternal InternalContext { get; }
        
        /// <summary>
        /// Tells whether a block compile is running on this instance, as opposed to a read-only
        /// lookup.
        /// </summary>
        bool IsCompileActive { get; }
        
        /// <summary>
        /// Gets the basic ident inside IdentRepository by ident name.
        /// </summary>
        /// <param name="name">The name of basic ident.</param>
        /// <param name="scope">The scope of basic ident, i.e., local or global.</param>
        /// <returns>IIdent.</returns>
        IIdent GetBasicIdentByName(string name, OperandScope scope);

        /// <summary>
        /// Gets the list of index idents of structure path.
        /// </summary>
        /// <param name="structurePath">The structure path.</param>
        /// <returns>IEnumerable&lt;IIdent&gt;.</returns>
        IEnumerable<IIdent> GetIndexIdentsOfStructurePath(IEnumerable<DOLExternal.Factory.PathElement> structurePath);

        /// <summary>
        /// Sets the symbol information counter.
        /// </summary>
        /// <param name="binaryCounter">The counter.</param>
        void SetSymbolInformationCounter(BinaryCounter binaryCounter);

        /// <summary>
        /// Sets the symbol information path counter.
        /// </summary>
        /// <param name="binaryCounter">The binary counter.</param>
        void SetSymbolInformationPathCounter(BinaryCounter binaryCounter);

        /// <summary>
        /// Temporarily suspends certain checks in facades (e.g. when a temporary compile-data access
        /// is intended and a check of the containing block would not succeed)
        /// </summary>
        /// <returns>Returns a disposable which restores everything to its original state</returns>
        IDisposable TemporarySuspendChecksOnFacade();

        /// <summary>
        /// Gets the first ident of the given type with the given name
        /// </summary>
        /// <param name="identType">Type type of the sought ident</param>
        /// <param name="name">Name of the sought ident</param>
        /// <returns></returns>
        IIdent GetIdentOfTypeByName(Type identType, string name);

        /// <summary>
        /// Merges two idents (equality in sub-classed symbol area required). In this method
        /// all elemets of the obsolete ident inside IdentRepository are deleted.
        /// </summary>
        /// <param name="superIdent">The super ident (Result)</param>
        /// <param name="obsoleteIdent">The obsolete ident</param>
        /// <param name="deleteObsoleteIdent">if set to <c>true</c> [delete obsolete ident].</param>
        void MergeIdents(IIdent superIdent, IIdent obsoleteIdent, bool deleteObsoleteIdent = true);

        /// <summary>
        /// Merges two idents (equality in sub-classed symbol area required). The obsolete ident class itself
        /// is not deleted, only its elements which refer to idents in other areas. Therefore this method should only
        /// be used if the obsolete ident belongs exlusively to this area
        /// </summary>
        /// <param name="superIdent">The super ident (result)</param>
        /// <param name="obsoleteIdentRefId">RefId of the obsolete ident (will be deleted by this method!)</param>
        void MergeIdents(IIdent superIdent, int obsoleteIdentRefId);


        /// <summary>
        /// Reduces the list of merged idents in place, so SendAdaptionEvents receives each merge
        /// only once.
        /// </summary>
        void CompressMergedIdentList(IList<IIdent> mergedIdentList);

        /// <summary>
        /// Looks up an instruction by its library object id together with a version id, so
        /// different versions of one library object resolve separately.
        /// </summary>
        IInstruction GetInstruction(Guid libraryObjectId, Guid versionId);
        
        /// <summary>
        /// for each ident of list send the adapt events (we mustn't break the order of idents inside list and 
        /// the order of adaption inside idents)
        /// </summary>
        /// <param name="adaptedIdentList">list with idents which should adapt</param>
        /// <param name="mergedIdentList">list with merged idents</param>
        /// <returns>dictionary with key refId ident instructions and value updated operand informations</returns>
        Dictionary<int, List<OperandUpdateInfo>> SendAdaptionEvents(IList<IIdent> adaptedIdentList,
            IList<IIdent> mergedIdentList);

        /// <summary>
        /// Returns idents of type T; with findAlsoSubclasses set, derived ident types match as
        /// well. The default search mode applies merge state to both search areas.
        /// </summary>
        IEnumerable<T> GetIdentsByType<T>(bool findAlsoSubclasses = false, IdentSearchMode searchMode = IdentSearchMode.BothSubjectToMerge) where T : IIdent;
        
        /// <summary>
        /// Flag indicating whether a transaction is currently open or not.
        /// </summary>
        bool IsTransactionActive { get; }


        /// <summary>
        /// Read-only view on event dispatching, for listeners that must not raise events.
        /// </summary>
        IIdentEventDispatcherForRead EventDispatcherForRead
        {
            // Read-only view; callers cannot replace the dispatcher through this member.
            get;
        }
        /// <summary>
        /// flag to pass to events during a FinishTransaction/BeginTransaction call. During this call the EventsDispatcher isn't available.
        /// Therefore we signalize with this flag all listeners
        /// </summary>
        bool EventDispatchingActive
        {
            // Listeners check this flag while BeginTransaction or FinishTransaction runs, because
            // the dispatcher is unavailable then.
            get;
            // Must be reset once the transaction call completes, or listeners keep assuming
            // dispatching is unavailable.
            set;
        }

        /// <summary>
        /// Gets the collecting event dispatcher.
        /// </summary>
        IIdentEventDispatcher CollectingEventDispatcher { get; }

        /// <summary>
        /// The causedByInternalMerge flag marks deletions made on behalf of MergeIdents, so they
        /// can be handled apart from deletions asked for by callers.
        /// </summary>
        void DeleteIdent(IIdent identToDelete, bool causedByInternalMerge);

        /// <summary>
        /// Provides access to the external-API-wrapper of the XRef-Location-Manager
        /// </summary>
        IIdentCompatibleXRefLocationManager ExternalXRefLocationManager { get; }

        /// <summary>
        /// Namespace used by the check and adapt pass over idents.
        /// </summary>
        ICheckAdaptNamespace CheckAdaptNamespace { get; }

        /// <summary>Opens a transaction of the manager; disposing it closes the transaction.</summary>
        IDisposable OpenTransaction();

        int FindIdentByName(string identName, OperandScope scope, IdentSearchMode searchMode);

        List<IGlobalAccess> FindGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, AccessModifier modifier, IdentSearchMode searchMode);
    }

}
