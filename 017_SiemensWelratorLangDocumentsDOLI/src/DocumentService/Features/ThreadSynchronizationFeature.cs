using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features
{
	/// <summary>
	/// Lets one thread at a time into the service, by wrapping it in a SynchronizedSplDocumentService
	/// that locks the given object. Services that share a storage share the object. All instances are equal.
	/// </summary>
	internal class ThreadSynchronizationFeature : IFeature, IEquatable<IFeature>
	{
		private readonly object m_SyncRoot;

		public int Priority => (int)FeaturePriority.ThreadSynchronization;

		public ThreadSynchronizationFeature(object syncRoot)
		{
			m_SyncRoot = syncRoot ?? throw new ArgumentNullException(nameof(syncRoot));
		}

		public ISplDocumentService Apply(ISplDocumentService service)
		{
			return new SynchronizedSplDocumentService(service, m_SyncRoot);
		}

		public bool Equals(IFeature other)
		{
			return other is ThreadSynchronizationFeature;
		}

		public override bool Equals(object obj)
		{
			return obj is ThreadSynchronizationFeature;
		}

		public override int GetHashCode()
		{
			return typeof(ThreadSynchronizationFeature).GetHashCode();
		}
	}
}
