/*
 * Finds fingerprint containers and their update services for objects of the object model. For a
 * single object, DiscoverContainer first checks whether it is a tag table with a linked container
 * object, and otherwise asks the object itself for the services. For a software target,
 * DiscoverContainers runs a descendant query for tag table containers and appends the block
 * results. Every result pairs an IFingerprintContainer with an IUpdateFingerprints, and either may
 * be null when the object does not provide it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Columns;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;



namespace Siemens.Welrator.PlcLanguages.FingerprintContainerDiscovery
{
    /// <summary>Infrastructure implementation of the discovery service</summary>
    internal sealed class FingerprintContainerDiscoveryServiceImpl : IFingerprintContainerDiscoveryService
    {
        /// <inheritdoc/>
        DiscoveryResult IFingerprintContainerDiscoveryService.DiscoverContainer(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject), "The parameter must not be NULL!");

            DiscoveryResult noResult = default(DiscoveryResult);

            // Objects with IsTRef set get the default DiscoveryResult at once, with no tag table
            // check and no service lookup.
            if (coreObject.IsTRef)
                return noResult;

            // Expected to enter for OBJECTS only
            DiscoveryResult result;
            // A tag table holds its container as a separate linked object, so it is checked first.
            // When that linked object is missing or deleted, the helper returns false and the
            // lookup falls through to the services of coreObject itself.
            if (TryGetContainerForTagTable(coreObject, out result))
                return result;

            // When coreObject is not an IServiceProvider, both lookups give null, so the result
            // then has a null container and a null updater instead of raising an error.
            var container = (coreObject as IServiceProvider)?.GetService(typeof(IFingerprintContainer)) as IFingerprintContainer;

            var update = (coreObject as IServiceProvider)?.GetService(typeof(IUpdateFingerprints)) as IUpdateFingerprints;

            return new DiscoveryResult(container, update);
        }

        /// <inheritdoc/>
        IEnumerable<DiscoveryResult> IFingerprintContainerDiscoveryService.DiscoverContainers(ICoreObject softwareTargetCoreObject)
        {
            // The tag table query only runs when the caller enumerates, and tag table results
            // always come before the block results.
            IEnumerable<DiscoveryResult> discoveryDataForTagTableFingerprintContainers = EnumerateTagTableFingerprintContainerDiscoveryData(softwareTargetCoreObject);
            return discoveryDataForTagTableFingerprintContainers.Concat(EnumerateBlockFingerprintContainerDiscoveryData(softwareTargetCoreObject));
        }

        /// <summary>
        /// Checks whether the parameter tagTableCoreObject points to a TagTable.
        /// If not, the call returns FALSE and a default result.
        /// </summary>
        /// <param name="tagTableCoreObject"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static bool TryGetContainerForTagTable(ICoreObject tagTableCoreObject, out DiscoveryResult result)
        {
            // The out value is set to the default first, so each false return hands back an empty
            // result.
            result = default(DiscoveryResult);
            if (!tagTableCoreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.EAMTZTagTableData)))
                return false;

            RelationId containerRelation = EAMTZTagTableFingerprintContainer.InRelations.EAMTZTagTableDataFingerprintContainer;
            ICoreObject container = tagTableCoreObject.GetLinkedObject(containerRelation, GetLinkedObjectsFlags.IgnoreSuppressedRelations);
            // A null or deleted linked object counts as no container, so the caller goes on to
            // query the tag table object directly.
            if (container.IsDeletedOrNull())
                return false;

            var fingerPrintContainer = (container as IServiceProvider)?.GetService(typeof(IFingerprintContainer)) as IFingerprintContainer;
            var updateFingerprint = (container as IServiceProvider)?.GetService(typeof(IUpdateFingerprints)) as IUpdateFingerprints;
            // Returns true once a live container exists, even if it provides neither service; in
            // that case both members of the result are null.
            result = new DiscoveryResult(fingerPrintContainer, updateFingerprint);
            return true;
        }

        #region FingerprintContainerCarrier

        /// <summary>
        /// Query retrieving all existing tag table fingerprint containers.
        /// </summary>
        private static readonly String s_TagTableFingerprintContainersQuery =
            "USING " + typeof(CoreObject).Namespace
            + " USING " + typeof(EAMTZTagTableFingerprintContainer).Namespace
            + " SELECT item.OBJECTS FROM DESCENDANTS<EAMTZTagTableFingerprintContainer> (OBJECTS) item";

        /// <summary>
        /// This method is the only place with knowledge about the different blocks,
        /// the containers, the relations and the internal structure to get the containers.
        /// All clients must exclusively use the discovered container objects
        /// via the public interfaces.
        /// </summary>
        /// <param name="softwareController"></param>
        /// <returns> Valid objects only</returns>
        private static IEnumerable<DiscoveryResult> EnumerateTagTableFingerprintContainerDiscoveryData(ICoreObject softwareController)
        {
            // The query selects all EAMTZTagTableFingerprintContainer descendants and runs with
            // softwareController as its input object.
            ICoreContext context = softwareController.Context;
            IQueryExpression tagTableFingerprintContainersQueryExpression = context.CreateQuery(s_TagTableFingerprintContainersQuery);
            // The using block disposes the collection when the iteration ends, including when a
            // caller stops early and disposes the enumerator.
            using (var tagTableFingerprintContainerCollection = context.GetCoreObjectCollection(tagTableFingerprintContainersQueryExpression, new[] { softwareController }, default(CollectionFlag)))
            {
                //...for tag table object
                foreach (ICoreObject coreObject in tagTableFingerprintContainerCollection.Cast<ICoreObject>().Where(d => !(d.IsTRef || d.IsDeleted || d.IsDeleting)))
                {
                    // Only entries that are not TRefs and are neither deleted nor being deleted
                    // reach this point; each is wrapped and its two services are read once for the
                    // result.
                    IFingerprintContainerDiscoveryData result = new TagTableFingerprintContainerDiscoveryData(coreObject);

                    yield return new DiscoveryResult(result.FingerprintContainer, result.FingerprintUpdate);
                }
            }
        }

        private static IEnumerable<DiscoveryResult> EnumerateBlockFingerprintContainerDiscoveryData(ICoreObject softwareController)
        {
            return Enumerable.Empty<DiscoveryResult>();
        }
        #endregion
    }


    /// <summary>
    /// Holds one container object and resolves its fingerprint services through GetService on every
    /// property read, so no service reference is kept.
    /// </summary>
    internal sealed class TagTableFingerprintContainerDiscoveryData : IFingerprintContainerDiscoveryData
    {
        private readonly ICoreObject m_ContainerCoreObject;

        internal TagTableFingerprintContainerDiscoveryData(ICoreObject containerCoreObject)
        {
             m_ContainerCoreObject = containerCoreObject;
        }

        IFingerprintContainer IFingerprintContainerDiscoveryData.FingerprintContainer
        {
            get { return m_ContainerCoreObject.GetService<IFingerprintContainer>(); }
        }

        IUpdateFingerprints IFingerprintContainerDiscoveryData.FingerprintUpdate
        {
            get { return m_ContainerCoreObject.GetService<IUpdateFingerprints>(); }
        }
    }
}
