/*
 * Takes a snapshot of type and instance objects through the collector, runs the caller's action,
 * takes a second snapshot and reports the differences through a caller-supplied handler.
 * NotifyChangesIn drives the sequence: Initialize stores the before-state in two fields, then
 * GenerateChanges collects the after-state, compares instances by key and types by name, drops
 * instance changes tied to replaced types, and groups the rest by reason into event args matched
 * against type proxies. The detect methods clear the stored snapshots, so each comparison needs a
 * fresh Initialize before it. Snapshots and events happen only while the multiplexing toggle is
 * on.
 */
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.IPI.DOLInternal.Notifications;
using Siemens.Welrator.Lang.IPI.File.DOL;
using Siemens.Welrator.Lang.IPI.Utilities.Toggles;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.IPI.Utilities.DeviceModelView;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    // Class state:
    // - can be in two states (initialized / uninitialized)

    // Encapsulates changes to internal collection of data block objects
    internal class IpiTargetObjectChangeDetector
    {
        /// <summary>
        /// Before-state of instance objects keyed by Guid; set by Initialize and reset to null by
        /// DetectInstanceChanges, which throws if it is null.
        /// </summary>
        private IDictionary<Guid, IpiTargetObjectData> m_InitialInstancesState;
        /// <summary>
        /// Before-state of type objects; it is collected first because the instance collection
        /// receives it.
        /// </summary>
        private IDictionary<Guid, IpiTargetObjectData> m_InitialTypesState;

        private readonly IIpiTargetMuxableObjectCollector m_IpiTargetMuxableObjectCollector;

        /// <summary>
        /// Invoked once for each event arg that GenerateChanges produces.
        /// </summary>
        public delegate void ChangedEventHandler(IpiTargetObjectChangedEventArgs e);

        /// <param name="collector">Valid, non-null.</param>
        public IpiTargetObjectChangeDetector(IIpiTargetMuxableObjectCollector collector)
        {
            m_IpiTargetMuxableObjectCollector = collector ?? throw new ArgumentNullException(nameof(collector));
        }

        /// <param name="action">Valid, non-null.</param>
        /// <param name="invoker">Valid, non-null.</param>
        public void NotifyChangesIn(Action action, ChangedEventHandler invoker)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (invoker == null)
            {
                throw new ArgumentNullException(nameof(invoker));
            }

            // The snapshot must be taken before the action so that changes made by the action show
            // up in the comparison.
            if (ToggleDbMultiplexing.Instance.IsON)
            {
                Initialize();
            }

            action();

            // The toggle is read again here; events are produced only when it is on.
            if (ToggleDbMultiplexing.Instance.IsON)
            {
                // GenerateChanges yields at most five event args, one per reason, in the order
                // built by GenerateEventArgs.
                foreach (var ipiTargetObjectChangedEventArg in GenerateChanges())
                {
                    invoker(ipiTargetObjectChangedEventArg);
                }
            }
        }

        // Activate state
        private void Initialize()
        {
            m_InitialTypesState = m_IpiTargetMuxableObjectCollector.CollectTypeObjects();
            // Instances are collected with the type snapshot just taken, so both halves describe
            // the same moment.
            m_InitialInstancesState = m_IpiTargetMuxableObjectCollector.CollectInstanceObjects(m_InitialTypesState);
        }

        // Deactivate state
        private IEnumerable<IpiTargetObjectChangedEventArgs> GenerateChanges()
        {
            var finalTypes = m_IpiTargetMuxableObjectCollector.CollectTypeObjects();
            var finalInstances = m_IpiTargetMuxableObjectCollector.CollectInstanceObjects(finalTypes);

            // Each detect method clears its stored snapshot, so GenerateChanges can run only once
            // per Initialize.
            var instanceChanges = DetectInstanceChanges(finalInstances);
            var typeChanges = DetectTypeChanges(finalTypes);

            var consolidatedChanges = ConsolidateChanges(instanceChanges, typeChanges);
            // With no changes the type proxies are never collected and an empty array is returned.
            if (consolidatedChanges.Any())
            {
                return GenerateEventArgs(consolidatedChanges);
            }

            return Array.Empty<IpiTargetObjectChangedEventArgs>();
        }

        /// <summary>
        /// Instance changes whose guid matches a type reported as StructureTypeReplaced are
        /// dropped, while type changes are kept as they are. Example: type changes {(T2, Replaced)}
        /// and instance changes {(T2, Renamed), (T5, Added)} give {(T5, Added), (T2, Replaced)}.
        /// </summary>
        private IEnumerable<(Guid, PlcStructureTypeChangeReason)> ConsolidateChanges(IEnumerable<(Guid guid, PlcStructureTypeChangeReason reason)> instanceChanges, IEnumerable<(Guid guid, PlcStructureTypeChangeReason reason)> typeChanges)
        {
            // Find all the instance which types were replaced by another type
            var replacedTypes = typeChanges.Where(x => x.reason == PlcStructureTypeChangeReason.StructureTypeReplaced).Select(x => x.guid);

            // replacedTypes is a lazy query, so it is evaluated again for each instance change
            // checked by Contains.
            return
                instanceChanges.Where(x => !replacedTypes.Contains(x.guid)) // We ignore all the changes of instances that were resulting of a replaced type (treat it as one change)
                .Concat(typeChanges);
        }

        /// <summary>
        /// Builds one event per reason in a fixed order: removed, renamed, RId changed, added,
        /// replaced. A reason with no matching proxy is skipped, so the list may be empty.
        /// </summary>
        private IEnumerable<IpiTargetObjectChangedEventArgs> GenerateEventArgs(IEnumerable<(Guid guid, PlcStructureTypeChangeReason reason)> changes)
        {
            var eventArgs = new List<IpiTargetObjectChangedEventArgs>();
            // Type proxies are collected after the action, so a change whose type guid has no
            // proxy at this point yields no event.
            var ipiTypeProxies = m_IpiTargetMuxableObjectCollector.CollectTypeProxies();

            var instanceRemoved = GenerateConcreteEventArgs(PlcStructureTypeChangeReason.InstanceDbRemoved, ipiTypeProxies, changes);
            if (instanceRemoved is object)
            {
                eventArgs.Add(instanceRemoved);
            }
            var instanceRenamed = GenerateConcreteEventArgs(PlcStructureTypeChangeReason.InstanceDbRenamed, ipiTypeProxies, changes);
            if (instanceRenamed is object)
            {
                eventArgs.Add(instanceRenamed);
            }

            // A RId change implies a rename for a data block, that's why detect the rename first.
            var instanceRidChanged = GenerateConcreteEventArgs(PlcStructureTypeChangeReason.InstanceDbRidChanged, ipiTypeProxies, changes);
            if (instanceRidChanged is object)
            {
                eventArgs.Add(instanceRidChanged);
            }

            var instanceAdded = GenerateConcreteEventArgs(PlcStructureTypeChangeReason.InstanceDbAdded, ipiTypeProxies, changes);
            if (instanceAdded is object)
            {
                eventArgs.Add(instanceAdded);
            }

            var instanceReplaced = GenerateConcreteEventArgs(PlcStructureTypeChangeReason.StructureTypeReplaced, ipiTypeProxies, changes);
            if (instanceReplaced is object)
            {
                eventArgs.Add(instanceReplaced);
            }

            return eventArgs;
        }

        private IpiTargetObjectChangedEventArgs GenerateConcreteEventArgs(PlcStructureTypeChangeReason changeReason, IEnumerable<IIpiTargetTypeProxy> ipiTypeProxies, IEnumerable<(Guid guid, PlcStructureTypeChangeReason reason)> changes)
        {
            // The guids are the type guids carried by each change and are matched against each
            // proxy's IpiTypeId. Because the filter runs over the proxies, a proxy appears once
            // even if several changes carry its guid.
            var changeReasonGuids = changes.Where(x => x.reason == changeReason).Select(x => x.guid);
            var pertinentProxies = ipiTypeProxies.Where(x => changeReasonGuids.Contains(x.IpiTypeId));

            if (pertinentProxies.Any())
            {
                // Cast to IIpiTargetObjectProxy throws when enumerated if a type proxy does not
                // implement that interface.
                return new IpiTargetObjectChangedEventArgs(pertinentProxies.Cast<IIpiTargetObjectProxy>(), changeReason);
            }

            return null;
        }

        /// <summary>
        /// Compares instances by key. A key found only in the before-state means removed, a key
        /// found only in the after-state means added, and a key found in both is compared by name
        /// and by RId. Each change records the instance's type guid, not its own key, so the
        /// HashSet folds several instances of one type with the same reason into a single entry.
        /// </summary>
        private IEnumerable<(Guid id, PlcStructureTypeChangeReason type)> DetectInstanceChanges(IDictionary<Guid, IpiTargetObjectData> modifiedState)
        {
            if (m_InitialInstancesState == null)
            {
                throw new InvalidOperationException("Initialize must be called first");
            }

            var detectedChanges = new HashSet<(Guid id, PlcStructureTypeChangeReason type)>();

            // foreach initial item, we need to look at the modified state to see if it has changed
            foreach (var item in m_InitialInstancesState)
            {
                if (!modifiedState.ContainsKey(item.Key))
                {
                    detectedChanges.Add((item.Value.TypeGuid, PlcStructureTypeChangeReason.InstanceDbRemoved));
                }
                else
                {
                    IpiTargetObjectData modifiedStateItem = modifiedState[item.Key];
                    // Example: a rename from "DB1" to "db1" is not reported, because the
                    // comparison ignores case.
                    if (!string.Equals(item.Value.Name, modifiedStateItem.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        detectedChanges.Add((item.Value.TypeGuid, PlcStructureTypeChangeReason.InstanceDbRenamed));
                    }
                    // Rename and RId change are checked independently, so one instance can add
                    // both entries.
                    if (item.Value.RId != modifiedStateItem.RId)
                    {
                        detectedChanges.Add((item.Value.TypeGuid, PlcStructureTypeChangeReason.InstanceDbRidChanged));
                    }
                }
            }

            // We also need to look for all the item that are not part the initial state which means it has been added
            foreach (var item in modifiedState)
            {
                if (!m_InitialInstancesState.ContainsKey(item.Key))
                {
                    detectedChanges.Add((item.Value.TypeGuid, PlcStructureTypeChangeReason.InstanceDbAdded));
                }
            }

            // Clearing the snapshot forces a new Initialize before the next detection.
            m_InitialInstancesState = null;

            return detectedChanges;
        }

        /// <summary>
        /// Matches types by name between the two snapshots and reports the after-state guid when a
        /// name survives under a different guid. A type that was only added or only removed
        /// produces no entry.
        /// </summary>
        private IEnumerable<(Guid id, PlcStructureTypeChangeReason type)> DetectTypeChanges(IDictionary<Guid, IpiTargetObjectData> modifiedState)
        {
            if (m_InitialTypesState == null)
            {
                throw new InvalidOperationException("Initialize must be called first");
            }

            var detectedChanges = new HashSet<(Guid id, PlcStructureTypeChangeReason type)>();
            IEnumerable<IpiTargetObjectData> modifiedTypes = modifiedState.Select(x => x.Value);

            // foreach initial item, we need to look at the modified state to see if it has changed
            foreach (var initialTypeItem in m_InitialTypesState)
            {
                // Attention! We can only search by name, not by ID since ID is the thing that changed!
                // Hierarchy is not supported here, only top types are detected
                IpiTargetObjectData modifiedTypeItem = modifiedTypes.SingleOrDefault(x => x.Name == initialTypeItem.Value.Name);
                // SingleOrDefault throws if the after-state holds two types with the same name. A
                // name with no match gives null and no change. This name comparison is ordinal and
                // case-sensitive, unlike the instance rename check.
                if (modifiedTypeItem != null && initialTypeItem.Key != modifiedTypeItem.Guid)
                {
                    // Example: type "Motor" with guid A before and guid B after yields (B,
                    // StructureTypeReplaced).
                    detectedChanges.Add((modifiedTypeItem.Guid, PlcStructureTypeChangeReason.StructureTypeReplaced));
                }
            }
            m_InitialTypesState = null;

            return detectedChanges;
        }
    }
}
