/*
 * Defines the shared vocabulary of the failsafe event handling. It covers the change operation
 * enum, change information for block interface edits, changed-object views with a covariant typed
 * variant, and the client identifiers. It also declares the filter context and the factory and
 * listener contracts. The filter context is what each event filter receives; it bundles the client
 * identity, a trace switch, the core context, the object factory, the classifier, developer
 * settings and evaluators for core object and block interface events.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    /// <summary>
    /// Defines a common object change change operation
    /// </summary>
    public enum ChangeOperation
    {
        /// <summary>
        /// Unspecific is 0, so it is the value of a default ChangeOperation.
        /// </summary>
        Unspecific,
        Add,
        Delete,
        Modify,
        // The names the F plug-in's notification trace (060) gives a modification and a deletion.
        Change = Modify,
        /// <summary>
        /// Alias members share their target's value, so Remove == Delete and Change == Modify both
        /// hold. A switch therefore cannot list both names of a pair as separate case labels.
        /// </summary>
        Remove = Delete
    }

    public interface IBlockInterfaceChangeInformation
    {
        /// <summary>
        /// Defines the operation of the change
        /// </summary>
        ChangeOperation OperationOfChange { get; }
        string ChangedElement { get; }
        string ChangedData { get; }
        string OldValue { get; }
        string NewValue { get; }
        string Description { get; }
    }

    public interface IChangedObject
    {
        ChangedObjectType ObjectType { get; }
        string Id { get; }
        string Description { get; }
        string Name { get; }
        bool HasValidCausingObject { get; }
        bool InitCausingObject(bool loadDeletedObjects = false);
        object CausingObject { get; }
    }

    /// <summary>
    /// Covariant in T, so an IChangedObject&lt;Derived&gt; can be used where an
    /// IChangedObject&lt;Base&gt; is expected; T must be a reference type.
    /// </summary>
    public interface IChangedObject<out T>: IChangedObject
    where T:class
    {
        T RawObject { get; }
    }

    public interface IBlockInterfaceChangedObject: IChangedObject
    {
        IEnumerable<IBlockInterfaceChangeInformation> BlockInterfaceChangeInformations { get; }
    }

    public enum EventManagerClientIdentificator
    {
        /// <summary>
        /// None is 0, the default of this enum; ProgramConsistency and AccessControlProtection take
        /// 1 and 2 implicitly.
        /// </summary>
        None,
        ProgramConsistency,
        AccessControlProtection,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AccessProtectionChecker = 3,
        GlobalConsistencyCheckSignatureListener = 4,
        IFailsafeObjectChangedStructuralFilterAspect = 5,
        ProgramConsistencyChecker = 6,
    }

    /// <summary>
    /// Of the filters shown, the folder filter uses FailsafeObjectFactory and the attribute filter
    /// uses CriteriaBasedCoreObjectEventFilterEvaluator. The object type filter uses
    /// TraceFilterEnabled and EventManagerClientIdentificator.
    /// </summary>
    public interface IEventFilterContext
    {
        EventManagerClientIdentificator EventManagerClientIdentificator { get; }
        bool TraceFilterEnabled { get; }

        ICoreContext CoreContext { get; }

        IFailsafeObjectFactory FailsafeObjectFactory { get; }

        ICriteriaBasedEventFilterEvaluator<IFailsafeCoreObjectChangedEventArgs> CriteriaBasedCoreObjectEventFilterEvaluator { get; }

        ICriteriaBasedEventFilterEvaluator<IFailsafeBlockInterfaceChangedEventArgs> CriteriaBasedBlockInterfaceEventFilterEvaluator { get; }

        IFailsafeDevSetting FailsafeDevSetting { get; }

        IClassifier Classifier { get; }
    }

    internal interface IEventHandlingFactory
    {
        IFailsafeCpuListenerManager CreateFailsafeCpuListenerManager();
        IEnumerable<IFailsafeStartupChangeListener> GetAllFailsafeStartupChangeListeners();
        IFailsafeEventManager GetFailsafeEventManager();

        IEnumerable<IFailsafeEventSourcePlugin> GetEventSourcePlugins();

        IEnumerable<IFailsafePlcSpecificEventSourcePlugin> GetPlcSpecificFailsafeEventSourcePlugins(
            ICoreObject controllerTarget);
    }

    public interface IFailsafeChangeListener
    {
        event EventHandler<EventArgs.FailsafeObjectChangedEventArgs> FailsafeObjectsChanged;
        void SuspendNotifications();
        void ResumeNotifications();
    }

    public static class BlockInterfaceSpecialAttributes
    {
        public const string EditingLanguage = "EditingLanguage";
    }
}
