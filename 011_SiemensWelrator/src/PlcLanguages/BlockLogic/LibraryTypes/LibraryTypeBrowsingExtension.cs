/*
 * Helpers for library types and an object-tree browsing extension. The helpers get unique object
 * names from the name service and walk the dependency graphs of instances and versions. They also
 * pick, from a type's versions, the newest one that has an instance under a given controller. The
 * browsing extension keeps the working context between Attach and Detach. Its two child queries
 * both go through GetParentCollection, so they answer with the object's upward link (visible-part
 * inverse or parent) rather than its downward children.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.NameService;
    using Automation.CommonServices;
    using Automation.CommonServices.Library;
    using Automation.Basics;
    using Automation.Basics.Browsing;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    internal static class LibraryTypeExtensions
    {

        /// <summary>
        /// Throws ArgumentNullException for an empty name as well as a null one. Any name-service
        /// return code other than Fail counts as success, and on failure uniqueName is set to null.
        /// </summary>
        internal static bool TryGetUniqueName(this ICoreObject coreObject, string suggestedName, bool reuseExistingValue, TRefBehaviour trefBehaviour, out string uniqueName)
        {
            if (String.IsNullOrEmpty(suggestedName))
            {
                throw new ArgumentNullException("suggestedName");
            }

            var nameService = coreObject.GetCommonService<INameService>();
            var result = nameService.GetUniqueValue(coreObject, "Siemens.Automation.ObjectFrame.ICoreAttributes.Name", suggestedName, reuseExistingValue, trefBehaviour);
            bool succeeded = result.Return != ReturnCode.Fail;
            uniqueName = succeeded ? (string)result.Value : null;
            return succeeded;
        }

        /// <summary>
        /// Walks depth-first and yields each dependency only after all of its own transitive
        /// dependencies. Because this is an iterator, the null check runs on the first MoveNext,
        /// not at the call. An object reached by two paths is yielded once per path.
        /// </summary>
        internal static IEnumerable<IByCopyInstanceObject> GetDependenciesRecursive(this IByCopyInstanceObject instanceObject)
        {
            if (instanceObject == null)
            {
                throw new ArgumentNullException("instanceObject");
            }
            foreach (IByCopyInstanceObject dependency in ((IInstanceObject)instanceObject).GetDependencies())
            {
                foreach (var inner in GetDependenciesRecursive(dependency))
                {
                    yield return inner;
                }
                yield return dependency;
            }
        }

        /// <summary>
        /// Walks breadth-first, with the list acting as both queue and visited set. Example: A
        /// depends on B and C, and B depends on C and D. The list grows [A], then [A,B,C], then
        /// [A,B,C,D], because C is already present when B is processed. Removing A at the end
        /// returns [B,C,D].
        /// </summary>
        internal static IInstanceObject[] GetDependenciesRecursiveDistinct(this IInstanceObject startInstance)
        {
            List<ICoreObject> recursiveDistinctDependencies = new List<ICoreObject>(new[] { startInstance.CoreObject });
            for (int current = 0; current < recursiveDistinctDependencies.Count; current++)
            {
                IInstanceObject currentInstance = recursiveDistinctDependencies[current].AccessService<IInstanceObject>();
                ICoreObject[] currentDependencies = currentInstance.GetDependencies().Select(dep => dep.CoreObject).ToArray();
                ICoreObject[] currentDependenciesWithoutCurrent = currentDependencies.Where(dep => !recursiveDistinctDependencies.Contains(dep)).ToArray();
                recursiveDistinctDependencies.AddRange(currentDependenciesWithoutCurrent);
            }

            // The start object sits at index 0 and is never added again, since the Contains filter
            // rejects it, so this removes the only copy.
            recursiveDistinctDependencies.Remove(startInstance.CoreObject);
            return recursiveDistinctDependencies.Select(co => co.AccessService<IInstanceObject>()).ToArray();
        }

        /// <summary>
        /// Returns null when no version is in work, and SingleOrDefault throws
        /// InvalidOperationException when more than one is.
        /// </summary>
        internal static IVersionObject GetVersionInTest(this ITypeObject typeObject)
        {
            if (typeObject == null)
            {
                throw new ArgumentNullException("typeObject");
            }

            return typeObject.GetVersions().Where(version => version.IsInWork()).SingleOrDefault();
        }

        internal static IInstanceObject GetInstanceOfMaxVersion(this ITypeObject typeObject, ICoreObject controllerTarget)
        {
            if (typeObject == null)
            {
                throw new ArgumentNullException("typeObject");
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            IInstanceObject retInstance = null;
            // This query is deferred, so Any and the foreach below each call GetVersions and
            // GetInstancesInside again.
            var allVersionsOnController = typeObject.GetVersions().Where(version => version.GetInstancesInside((IBrowsable)controllerTarget).Any());
            if (allVersionsOnController.Any())
            {
                IVersionObject newestVersion = null;
                foreach (var version in allVersionsOnController)
                {
                    // A later version replaces the current best only when it compares strictly
                    // greater, so on a tie the earlier version is kept.
                    if (newestVersion == null || version.Compare(newestVersion) > 0) { newestVersion = version; }
                }
                // SingleOrDefault throws if the newest version has several instances under the
                // controller.
                retInstance = newestVersion.GetInstancesInside((IBrowsable)controllerTarget).SingleOrDefault();
            }
            // Stays null when no version of the type has an instance under controllerTarget.
            return retInstance;
        }

        internal static IInstanceObject GetInstanceOfMaxVersionWhichDependsOnVersion(this ITypeObject typeObject, IByCopyVersionObject versionObject, ICoreObject controllerTarget)
        {
            if (typeObject == null)
            {
                throw new ArgumentNullException("typeObject");
            }
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            IInstanceObject retInstance = null;
            // Each version is cast to IByCopyVersionObject, which throws InvalidCastException for
            // any other kind. A version qualifies only if versionObject is among the versions it
            // depends on and it has at least one instance under the controller.
            var allVersionsOnControllerWhichDependOnVersion = typeObject.GetVersions().Where(version => ((IByCopyVersionObject)version).GetVersionsWhichThisVersionDependsOn().Contains(versionObject)
                                                                                                        && version.GetInstancesInside((IBrowsable)controllerTarget).Any());
            if (allVersionsOnControllerWhichDependOnVersion.Any())
            {
                IVersionObject newestVersion = null;
                foreach (var version in allVersionsOnControllerWhichDependOnVersion)
                {
                    // Unlike GetInstanceOfMaxVersion, this ranks versions by
                    // GetVersionNumber().CompareTo instead of Compare, and a tie again keeps the
                    // earlier version.
                    if (newestVersion == null || version.GetVersionNumber().CompareTo(newestVersion.GetVersionNumber()) > 0) { newestVersion = version; }
                }
                retInstance = newestVersion.GetInstancesInside((IBrowsable)controllerTarget).SingleOrDefault();
            }
            return retInstance;
        }

        /// <summary>
        /// Uses the same queue-and-visited-list traversal as the instance overload, but resolves
        /// each core object through IVersionObject.
        /// </summary>
        internal static IVersionObject[] GetDependenciesRecursiveDistinct(this IVersionObject startVersion)
        {
            List<ICoreObject> recursiveDistinctDependencies = new List<ICoreObject>(new[] { startVersion.CoreObject });
            for (int current = 0; current < recursiveDistinctDependencies.Count; current++)
            {
                IVersionObject currentVersion = recursiveDistinctDependencies[current].AccessService<IVersionObject>();
                ICoreObject[] currentDependencies = currentVersion.GetDependencies().Select(dep => dep.CoreObject).ToArray();
                ICoreObject[] currentDependenciesWithoutCurrent = currentDependencies.Where(dep => !recursiveDistinctDependencies.Contains(dep)).ToArray();
                recursiveDistinctDependencies.AddRange(currentDependenciesWithoutCurrent);
            }

            recursiveDistinctDependencies.Remove(startVersion.CoreObject);
            return recursiveDistinctDependencies.Select(co => co.AccessService<IVersionObject>()).ToArray();
        }
    }

    public class LibraryTypeBrowsingExtension : IDlc, IGenericBrowserBrowsingExtension
    {
        /// <summary>
        /// Set by Attach and cleared by Detach; it is read only through IDlc.WorkingContext.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        #region IDlc Members

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Returning true reports that the attach succeeded; any earlier context is simply
            // overwritten.
            m_WorkingContext = workingContext;
            return true;
        }



        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        PreDetachResults IDlc.CanUnload
        {
            // Always OkToProceed, so this extension never blocks unloading.
            get { return PreDetachResults.OkToProceed; }
        }

        void IDlc.Detach()
        {
            m_WorkingContext = null;
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return null; // no clone needed
        }

        string IDlc.ClassName
        {
            get { return this.GetType().FullName; }
        }

        #endregion IDlc Members

        #region IWorkingContextMember Members

        IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion

        #region IGenericBrowserBrowsingExtension Members

        public bool SupportsMultiRelationQuery
        {
            get { return false; }
        }

        #endregion

        #region IBrowsingExtension Members

        /// <summary>
        /// Builds the parent collection with the behavior of targetCollection, then wraps it in a
        /// container that has that collection as its base.
        /// </summary>
        public IBrowsableCollection GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (targetCollection == null)
            {
                throw new ArgumentNullException("targetCollection");
            }

            IBrowsableCollection parentCollection = GetParentCollection(parent, targetCollection.Behavior);

            BrowsableCollectionContainer returnValue = new BrowsableCollectionContainer(parentCollection);
            returnValue.AddCollection(parentCollection, false);

            return returnValue;
        }

        public IBrowsableCollection GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // Returns the parent collection directly, with no container around it.
            return GetParentCollection(parent, collectionBehavior);
        }

        /// <summary>
        /// When the browsable exposes no ICoreObject, the result is an empty collection that still
        /// carries the requested behavior.
        /// </summary>
        private static IBrowsableCollection GetParentCollection(IBrowsable browsable, BrowsableCollectionBehavior collectionBehavior)
        {
            ICoreObject target = browsable.AccessService<ICoreObject>();
            if (target == null)
            {
                return new BrowsableCollection(collectionBehavior);
            }

            GetLinkedObjectsFlags direction = GetLinkedObjectsFlags.BelowVisiblePart | GetLinkedObjectsFlags.ConsiderHierarchicalLinks;
            // Only Internal browsing adds BrowseWholeObjectStructure; every other behavior keeps
            // the two base flags.
            if (collectionBehavior == BrowsableCollectionBehavior.Internal)
            {
                direction |= GetLinkedObjectsFlags.BrowseWholeObjectStructure;
            }

            // In a SERVER environment the link followed is VisiblePartInverse; in every other
            // environment it is Parent.
            Siemens.Automation.ObjectFrame.Meta.RelationId relationId = target.Context.EnvironmentType == Siemens.Automation.ObjectFrame.EnvironmentType.SERVER ? CoreObject.VisiblePartInverse : CoreObject.Parent;
            // The cast throws InvalidCastException if GetLinkedObjects returns something that is
            // not an IBrowsableCollection.
            return (IBrowsableCollection)target.GetLinkedObjects(relationId, direction);
        }
        #endregion
    }
}
