/*
 * Finds the target project root through a persistence proxy DLC loaded from the parent working
 * context. It lists the IPI target instances and types linked to that root, either as core objects
 * or wrapped in their business logic proxies. One shared instance serves all callers and holds no
 * per-call state, so each call works again from the root it is given. The proxy lists are built
 * from the core object lists, and the culture manager is looked up from the resolved root.
 */
namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices.IPI.BL;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.IPI.Target.BL;
    using Siemens.Welrator.Lang.IPI.Target.Model;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implementation of IPI target lookup utilities
    /// </summary>
    internal class IpiTargetLookupUtilities : IIpiTargetLookupUtilities
    {
        /// <summary>
        /// Id of the DLC loaded in GetTargetRoot; the loaded object is cast to
        /// IPersistenceProxyAccess.
        /// </summary>
        private const string PersistenceProxyAccessDlcId = "Siemens.Automation.CommonServices.IPI.Core.BusinessLogic.PersistenceProxyAccess";

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static IIpiTargetLookupUtilities Instance = new IpiTargetLookupUtilities();

        /// <summary>
        /// Private, so callers reach the utilities through Instance.
        /// </summary>
        private IpiTargetLookupUtilities()
        {
        }

        public IList<ICoreObject> GetIpiTargetInstances(ICoreObject targetRoot)
        {
            var adapter = new IPI.BL.CoreObjectAdapter(targetRoot);

            var targetObjectType = adapter.Meta.GetObjectType(IpiTargetInstance.TypeId);

            // Only objects under SWObjectsBelongingToMe whose type is IpiTargetInstance are
            // returned; GetIpiTargetTypes uses the same relation, filtered by IpiTargetType
            // instead.
            return adapter.GetLinkObjectsOfType(TargetData.SWObjectsBelongingToMe, targetObjectType);
        }

        public IList<ICoreObject> GetIpiTargetTypes(ICoreObject targetRoot)
        {
            var adapter = new IPI.BL.CoreObjectAdapter(targetRoot);

            var targetObjectType = adapter.Meta.GetObjectType(IpiTargetType.TypeId);

            return adapter.GetLinkObjectsOfType(TargetData.SWObjectsBelongingToMe, targetObjectType);
        }

        public IList<IIpiTargetTypeProxy> GetIpiTargetTypeProxies(ICoreObject targetRoot)
        {

            var typeProxies = new List<IIpiTargetTypeProxy>();

            foreach (var o in GetIpiTargetTypes(targetRoot))
            {
                // Each type core object is mapped to its IpiTargetTypeProxy business logic,
                // keeping the order of GetIpiTargetTypes.
                var instanceProxy = o.GetBusinessLogic<IpiTargetTypeProxy>();

                typeProxies.Add(instanceProxy);
            }

            return typeProxies;

        }

        public IList<IIpiTargetInstanceProxy> GetIpiTargetInstanceProxies(ICoreObject targetRoot)
        {

            var instanceProxies = new List<IIpiTargetInstanceProxy>();

            foreach (var o in GetIpiTargetInstances(targetRoot))
            {
                var instanceProxy = o.GetBusinessLogic<IpiTargetInstanceProxy>();

                instanceProxies.Add(instanceProxy);
            }

            return instanceProxies;

        }

        public ICoreObjectCollection GetIpiTargetInstanceTRefs(ICoreObject targetRoot)
        {
            IObjectTypeInfo targetObjectType = targetRoot.Context.Meta.GetObjectType(IpiTargetInstance.TypeId);

            // Unresolved textual references are included so that TryGetInstanceOrTRef can match a
            // reference that is not yet resolved by its name; NoSorting leaves the order
            // unspecified, so the first name match wins.
            return targetRoot.GetLinkedObjects(
                CoreObject.TextualReferences,
                targetObjectType,
                GetLinkedObjectsFlags.OneReferenceOnly |
                GetLinkedObjectsFlags.IncludeUnresolvedReferences |
                GetLinkedObjectsFlags.NoSorting);
        }

        public ICoreObject GetTargetRoot(IWorkingContext workingContext)
        {
            // The DLC is loaded from the parent working context, not from the context passed in.
            var ipiPersistenceProxyAccess = (IPersistenceProxyAccess)workingContext.ParentWorkingContext.DlcManager.Load(PersistenceProxyAccessDlcId);

            var ipiTargetPersistenceProxy = ipiPersistenceProxyAccess.GetPersistenceProxy();

            return ipiTargetPersistenceProxy;
        }

        public ICultureManager GetTargetRootEnvironmentRootCultureManager(IWorkingContext workingContext)
        {
            // Resolves the target root again on every call; IpiInstanceProxy caches the result.
            return (ICultureManager)((IServiceProvider)GetTargetRoot(workingContext).Context.EnvironmentRootObject).GetService(typeof(ICultureManager));
        }

    }
}
