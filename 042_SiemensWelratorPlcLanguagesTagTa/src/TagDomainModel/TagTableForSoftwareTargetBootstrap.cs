/*
 * Lists the tag tables below a software target as ITagTable wrappers. A query selects every
 * tag-table descendant of the target, then object references and objects that are deleted or being
 * deleted are dropped. Each wrapper looks up its fingerprint container through the discovery
 * service on every read. Both enumerating methods are iterators, so the query and the
 * discovery-service lookup run only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.TagTableFingerprints.Extensions;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.TagDomainModel
{
	public static class TagTableForSoftwareTargetBootstrap
	{
		public static IEnumerable<ITagTable> TagTablesForSoftwareTarget(ICoreObject softwareTarget)
		{
			IFingerprintContainerDiscoveryService containerDiscoveryService = TagTableForSoftwareTargetBootstrap.GetFingerprintContainerDiscoveryService(softwareTarget);
			foreach (ICoreObject tagTableCoreObject in TagTableForSoftwareTargetBootstrap.TagTableCoreObjectsForSoftwareTarget(softwareTarget))
			{
				yield return new TagTableForSoftwareTargetBootstrap.TagTableFromCoreObject(tagTableCoreObject, containerDiscoveryService);
			}
		}

		private static IFingerprintContainerDiscoveryService GetFingerprintContainerDiscoveryService(ICoreObject coreObj)
		{
			// The null-conditional call yields a null service when no factory is returned, and the
			// wrappers then report a null container.
			return coreObj.GetWorkingContext().GetRequiredDlc<IFingerprintContainerDiscoveryServiceFactory>()?.GetInstance();
		}

		private static IEnumerable<ICoreObject> TagTableCoreObjectsForSoftwareTarget(ICoreObject softwareTarget)
		{
			ICoreContext coreContext = softwareTarget.Context;
			IQueryExpression query = coreContext.CreateQuery(TagTableForSoftwareTargetBootstrap.s_TagTableQuery);
			// Because this is inside an iterator, the collection is disposed only when enumeration
			// finishes or the enumerator is disposed.
			using (ICoreObjectCollection tagTableFingerprintContainersCollection = coreContext.GetCoreObjectCollection(query, new ICoreObject[] { softwareTarget }, CollectionFlag.None))
			{
				foreach (ICoreObject item in tagTableFingerprintContainersCollection.Cast<ICoreObject>().Where((ICoreObject x) => !x.IsTRef && !x.IsDeleted && !x.IsDeleting))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// The query is assembled from the namespaces of the core-object and tag-table types and
		/// selects descendant tag-table objects of the start object.
		/// </summary>
		private static readonly string s_TagTableQuery = string.Concat(new string[]
		{
			"USING ",
			typeof(Automation.ObjectFrame.CoreObject).Namespace,
			" USING ",
			typeof(Siemens.Automation.DomainModel.EAMTZTagTableData).Namespace,
			" SELECT item.OBJECTS FROM DESCENDANTS<EAMTZTagTableData> (OBJECTS) item"
		});

		private class TagTableFromCoreObject : DomainModelObjectBasedOnCoreObject, ITagTable
		{
			public TagTableFromCoreObject(ICoreObject tagTableCoreObject, IFingerprintContainerDiscoveryService fingerprintContainerDiscoveryService) : base(tagTableCoreObject)
			{
				this.m_FingerprintContainerDiscoveryService = fingerprintContainerDiscoveryService;
			}

			IFingerprintContainer ITagTable.FingerprintContainer
			{
				get
				{
					// The container is not cached, so each read repeats the discovery.
					IFingerprintContainerDiscoveryService fingerprintContainerDiscoveryService = this.m_FingerprintContainerDiscoveryService;
					if (fingerprintContainerDiscoveryService == null)
					{
						return null;
					}
					return fingerprintContainerDiscoveryService.DiscoverContainer(base.CoreObject).Container;
				}
			}

			private readonly IFingerprintContainerDiscoveryService m_FingerprintContainerDiscoveryService;
		}
	}
}
