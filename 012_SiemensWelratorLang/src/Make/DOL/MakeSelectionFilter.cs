/*
 * Builds, on demand, the set of block source objects that a make run covers, based on the
 * selection's scope. Reading FilteredData runs Filter once and caches the result. For Block and
 * Selection scopes, each selected object is added if it is a block source, searched if it is a
 * folder, or replaced by its unit's source elements if it is a unit. For Unit and Program scopes,
 * each selected object is replaced by its whole unit. Every unit reached is subscribed once for
 * element creation; a new block source clears the cache, so the next read rebuilds the set.
 * Dispose ends those subscriptions.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

    /// <summary>
    /// Collects all data objects that are relevant for a make/rebuild operation from its scope.
    /// </summary>
    internal sealed class MakeSelectionFilter : IDisposable
    {
        private const int m_DataCapacity = 32;
        private readonly IList<IDisposable> m_UnitSubscriptions = new List<IDisposable>();
        /// <summary>
        /// Holds the units that already have a subscription, so that rebuilding the set after an
        /// invalidation does not subscribe the same unit twice.
        /// </summary>
        private readonly HashSet<ISplSwUnit> m_SubscribedUnits = new HashSet<ISplSwUnit>();
        private PEHashSet<ICoreObject> m_FilteredData;
        private readonly ICoreExtensionFacade m_CoreExtension;
        private readonly IMakeSelection m_MakeSelection;

        internal MakeSelectionFilter(IMakeSelection selection, ICoreExtensionFacade coreExtension)
        {
            if (selection == null)
                throw new ArgumentNullException(nameof(selection));

            if (coreExtension == null)
                throw new ArgumentNullException(nameof(coreExtension));

            m_MakeSelection = selection;
            m_CoreExtension = coreExtension;
        }

        internal PEHashSet<ICoreObject> FilteredData
        {
            get
            {
                // The cache is null before the first read and after OnCodeElementCreated clears
                // it. For a scope other than the four handled ones, Filter leaves it null, so this
                // returns null and filters again on every read.
                if (m_FilteredData == null)
                    Filter();

                return m_FilteredData;
            }
        }

        private void OnCodeElementCreated(SplSwUnitEventArgs obj)
        {
            foreach (var changes in obj.ChangedObjects)
            {
                // Each changed object is cast directly, so an object that is not a code element
                // throws InvalidCastException.
                ISplSwUnitCodeElement codeElement = (ISplSwUnitCodeElement)changes;
                if (codeElement.CoreObject.IsTypeOf(GeneralBlockSourceData.FullName))
                {
                    // Subscriptions made by the previous filter run stay registered and are
                    // reused by the next run; each unit is subscribed only once.
                    m_FilteredData = null;
                    // A single block source is enough to invalidate the cache, so the remaining
                    // changes are not checked.
                    break;
                }
            }
        }

        private void Filter()
        {
            // Cleared first so that an unhandled scope leaves no stale set behind.
            m_FilteredData = null;
            MakeScope scope = m_MakeSelection.Scope;

            switch (scope)
            {
                case MakeScope.Block:
                case MakeScope.Selection:
                    m_FilteredData = new PEHashSet<ICoreObject>(m_DataCapacity);
                    this.AddObjectsToFilteredData(m_MakeSelection.SelectedObjects);
                    break;

                case MakeScope.Unit:
                case MakeScope.Program:
                    m_FilteredData = new PEHashSet<ICoreObject>(m_DataCapacity);
                    foreach (ICoreObject selectedObject in m_MakeSelection.SelectedObjects)
                        this.AddUnitToFilteredData(selectedObject);
                    break;

                default:
                    break;
            }
        }

        private void AddObjectsToFilteredData(IEnumerable<ICoreObject> scopeObjects)
        {
            foreach (ICoreObject coreModel in scopeObjects)
            {
                // The first matching type wins: a block source is added, a folder's aggregated
                // elements are searched recursively, and a unit is expanded. Objects of any other
                // type are skipped.
                if (coreModel.IsTypeOf(GeneralBlockSourceData.FullName))
                    m_FilteredData.Add(coreModel);
                else if (coreModel.IsTypeOf(FolderData.FullName))
                    this.AddObjectsToFilteredData(coreModel.EnumerateLinkedObjects(FolderData.AggregatedElements, false));
                else if (coreModel.IsTypeOf(BaseUnitData.FullName))
                    this.AddUnitToFilteredData(coreModel);
            }
        }

        private void AddUnitToFilteredData(ICoreObject coreObject)
        {
            // If the object does not resolve to a unit itself, the unit manager of the selection's
            // controller target looks up the unit that contains it. If neither step finds a unit,
            // the object adds nothing.
            ISplSwUnit unit = m_CoreExtension.GetUnitService<ISplSwUnit>(coreObject);
            if (unit == null)
            {
                ISplSwUnitManager unitManager = m_CoreExtension.GetUnitService<ISplSwUnitManager>(m_MakeSelection.PLC.ControllerTarget);
                if (unitManager != null)
                {
                    unit = unitManager.GetContainingUnit(coreObject);
                }
            }
            if (unit != null)
            {
                this.AddUnitToFilteredData(unit);
            }
        }

        private void AddUnitToFilteredData(ISplSwUnit unit)
        {
            // Only source elements are taken from the unit; other element types are not included.
            foreach (ISplSwUnitCodeElement splElement in unit.GetUnitElementsByTypes(SplUnitCodeElementType.SourceElement))
            {
                m_FilteredData.Add(splElement.CoreObject);
            }
            this.RegisterUnitEvents(unit);
        }

        private void RegisterUnitEvents(ISplSwUnit unit)
        {
            // HashSet.Add returns false when the unit is already present, so a unit reached again
            // through another selected object is not subscribed twice.
            if (!this.m_SubscribedUnits.Add(unit))
                return;

            IDisposable sub = unit.NotificationProvider.Subscribe(
                NotificationType.Notification,
                SplSwUnitChangeType.ElementCreated,
                this.OnCodeElementCreated);

            // The subscription handle is kept so that Dispose can end it.
            this.m_UnitSubscriptions.Add(sub);
        }

        public void Dispose()
        {
            // Clean up all subscriptions
            foreach (IDisposable sub in this.m_UnitSubscriptions)
            {
                sub.Dispose();
            }

            this.m_UnitSubscriptions.Clear();
            // The unit set is cleared along with the handles, so a later filter run would
            // subscribe each unit again.
            this.m_SubscribedUnits.Clear();
        }
    }
}
