using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{
    /// <summary>
    /// Internal contract of an ident: storage link, dirty and change tracking, adaption and merge,
    /// dictionary membership and display strings.
    /// </summary>
    internal interface IIdentPrivate : IIdentInternal
    {
        StorageIdentifier StorageIdentifier { get; }

        TempIdentData IdentData { get; }

        /// <summary>
        /// Count of temporary references held on this ident; unsigned, so it cannot go below zero.
        /// </summary>
        uint TempRefCount { get; }

        IdentBusinessLogics IdentBl { get; }

        void SetIdentManager(IBaseIdentManager im);

        /// <summary>
        /// The attributes changed since the last ResetDirtyState; IsDirty reflects whether this set
        /// is non-empty.
        /// </summary>
        IdentAttributes DirtyAttributes { get; }

        bool IsDirty { get; }

        void ResetDirtyState();

        ICoreObject GetTarget();

        void Accept(IIdentVisitor tdv);

        string GetSymbolicIdentString();

        bool UpdateLocation(CrossRefLocation currentXRefLocation, CrossRefLocation newXRefLocation);

        void ReloadLink_ToExternalObject();

        RefId RefId_Casted { get; }

        IdentStates IdentState { get; set; }

        IdentStates TempIdentState { get; set; }

        IdentModified IdentModifiedState { get; set; }

        /// <summary>
        /// Change types gathered for eventing; ResetCachesAfterEventing clears the caches once the
        /// events have been sent.
        /// </summary>
        ExtendedIdentChangeTypes ExtendedChangeTypes { get; }

        IdentChangeTypes ChangeTypes { get; set; }

        void ResetCachesAfterEventing();

        IList<int> IdentRefIDs_ThatAreDependendOn_ThisIdent { get; }

        /// <summary>
        /// With checkDeep false only this ident is checked; performReloadOfLinks false skips
        /// reloading the links to external objects.
        /// </summary>
        void Check(bool checkDeep = false, bool performReloadOfLinks = true);

        /// <summary>
        /// Adapted and merged idents are collected in the passed lists, so one list pair shared
        /// across a run lets later steps see earlier results.
        /// </summary>
        void Adapt(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false);

        void TriggerAdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false);

        IIdent GetMergedIdent(IList<IIdent> mergedIdentList);

        /// <summary>
        /// allowIdentRemoval true by default; deleteObsoleteIdent decides whether the replaced old
        /// ident is deleted.
        /// </summary>
        void MergeIdent(
            IIdent oldIdent,
            IList<IIdent> mergedIdentList,
            bool deleteObsoleteIdent,
            bool allowIdentRemoval = true);

        void AdaptTriggeredByEvent(
            IList<NotificationChangeTypes> changes,
            IIdentEventDispatcher myEventDispatcher);

        void AdaptTriggeredByEventInternal(
            IIdent ident,
            IIdentEventDispatcher refEventDispatcher,
            IIdentEventDispatcher myEventDispatcher);

        /// <summary>
        /// Call before any mutating operation so that changes are refused while in read-only mode.
        /// </summary>
        void EnsureNotInReadOnlyMode();

        /// <summary>
        /// Both locations are nullable: a null old location is treated as an add and a null new one
        /// as a removal when the counter is updated.
        /// </summary>
        void CheckForSymbolInfoPathCrossRefAndUpdateCounter(
            CrossRefLocation? oldCrossRef,
            CrossRefLocation? newCrossRef);

        IBaseIdentManagerPrivate BaseIdentManagerPrivate { get; }

        /// <summary>
        /// Yields the symbol dictionary key of this ident.  Do not use in extenal code
        /// </summary>
        ISymbolicDictionaryKey SymbolicDictionaryKey { get; }

        ISymbolicDictionaryKey GetSymbolicDictionaryKeyPrivate();

        /// <summary>
        /// Keeps the symbol information counters in step with cross-reference deletions and
        /// additions.
        /// </summary>
        void PostProcessXRefDeleteOperation(CrossRefLocation deletedLocation);
        void PostProcessXRefAddOperation(CrossRefLocation addedLocation);
        /// <summary>
        /// Dictionary add and remove calls come in pairs; a rename must remove under the old key
        /// before adding under the new one.
        /// </summary>
        void RemoveFromSymbolicDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade);
        void AddToSymbolicDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade);
        void RemoveFromRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade);
        void AddToRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade);

        void SetDeletedState(bool isDeleted);

        /// <summary>
        /// Returns the representation of the ident based on the given strategy, and without any custom configurations.
        /// </summary>
        /// <param name="strategy">The strategy that will be used to obtain the representation</param>
        /// <returns>The representation in symbolic form</returns>
        string GetDisplay(IdentDisplayStringStrategies strategy);

        /// <summary>
        /// Returns the representation of the ident based on the given strategy and configuration.
        /// </summary>
        /// <param name="strategy">The specified ident display strategy</param>
        /// <param name="configuration">The identstring configuration that will be used by the string generating strategies</param>
        /// <returns>The representation in symbolic form</returns>
        string GetDisplay(IdentDisplayStringStrategies strategy, IdentStringConfiguration configuration);
    }

    internal interface IIdentRenameSupport
    {
        /// <summary>
        /// Changes the key used in the symbolic dictionary, so dictionary membership follows the
        /// new name.
        /// </summary>
        void RenameIdent(string newName);
    }

    internal interface IInternalIdentChangeBroker
    {
        /// <summary>
        /// Subscribers receive the ident together with only the attributes that changed.
        /// </summary>
        void PublishIdentDataChanges(IIdentPrivate ident, IdentAttributes changedData);
    }

    internal interface IInternalIdentChangeBrokerSubscription
    {
        /// <summary>
        /// Returns an id that must be passed to Unsubscribe to stop notifications.
        /// </summary>
        uint SubscribeForIdentDataChanges(Action<IIdentPrivate, IdentAttributes> notificationHandler);

        void Unsubscribe(uint subscriptionId);
    }

    internal interface ILibraryVersionChecker
    {
        /// <summary>
        /// Checks whether current version of the PLC type whose proxy is linked to the ident instruction
        /// is compatible with the old versionHandle.
        ///  Sets the MddDirty state for the ident if not compatible.
        /// </summary>
        IdentStates CheckForCompatibleLibraryVersion();

        /// <summary>
        /// Determines whether the comparison of an old library version guid string with a new version guid string
        /// requires incrementing or decrementing of the symbol information
        /// </summary>
        /// <param name="oldVersionGuid">oldVersionGuid is a Guid string representing a library version</param>
        /// <param name="newVersionGuid">newVersionGuid is a Guid string representing the current library version</param>
        /// <param name="identModifiedState">State whether an ident modification will change the state for the
        /// invocation of this method.  Error messages will only me emitted when the ident state is Modified.</param>
        /// <param name="binaryCounter">BinaryCounter  request to increment or decrement the current symbol information info string</param>
        /// <returns>True if the symbol info string requires adaption otherwise returns false.</returns>
        bool IncrementOrDecrementSymbolInformationNeeded(
            string oldVersionGuid,
            string newVersionGuid,
            IdentModified identModifiedState,
            out BinaryCounter binaryCounter);
    }

    internal interface IInstructionUsageInitContainer
    {
        /// <summary>
        /// Usage owner - Network index
        /// </summary>
        int NetId { get; }
        /// <summary>
        /// Usage owner - Proxy index / Identity
        /// </summary>
        int UId { get; }
        /// <summary>
        /// Reference to the instruction usage host
        /// </summary>
        IInstructionUsages InstructionUsages { get; }
        /// <summary>
        /// Interface for access to library entities annotated with custom attributes
        /// </summary>
        ILibraryElementServicesPrivate LibraryElementServices { get; }
        /// <summary>
        /// Text-based properties of the symbol information formerly known as enhanced empty box constructs
        /// </summary>
        TemplateParameter[] TemplateParameterInfo { get; }
        /// <summary>
        /// PLC that owns the instruction usages.
        /// </summary>
        VELVOTROInfo PLC { get; }
        /// <summary>
        /// Check for saveability of the instruction, e.g. to persist usage data
        /// </summary>
        Action CheckForReadOnlyMode { get; }
        /// <summary>
        /// Starts a transaction, e.g. for persistence of usage data
        /// </summary>
        Func<IDisposable> Transaction { get; }
    }

    /// <summary>
    /// Management of library instruction usages
    /// </summary>
    internal interface IInstructionUsages
    {
        /// <summary>
        /// Add a new usage based on the information stored in the DAC builder
        /// </summary>
        InstructionUsageValue AddUsage(int netId, int uId);
        /// <summary>
        /// Remove the specified usage from the diagnosable list of usages
        /// </summary>
        void RemoveUsage(int netId, int uId);
        /// <summary>
        /// Gets a specific usage if it is available in the collection.
        /// </summary>
        bool TryGetInstructionUsageValue(int netId, int uId, out InstructionUsageValue instructionUsageValue);
        /// <summary>
        /// Set the caption value of the specified usage
        /// </summary>
        void SetUsageValue(int netId, int uId, object value);
        /// <summary>
        /// Load persisted instruction usage from instruction ident model
        /// </summary>
        void LoadUsagesFromPersistence();
        /// <summary>
        /// Commit current in-memory usages to the ident model
        /// </summary>
        void StoreUsagesOnIdent();
    }

}
