using System.Collections;
using System.ComponentModel.Design;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	public abstract partial class ServiceContainer
	{
		/// <summary>
		/// Runs through the services of a container (a snapshot taken as it is made) and, unless flat,
		/// those of its parents; services not yet loaded (their creator callbacks) are skipped where
		/// asked.
		/// </summary>
		private sealed class ServiceContainerEnumerator : IEnumerator
		{
			private readonly ArrayList services = new ArrayList();
			private int index = -1;

			public ServiceContainerEnumerator(ServiceContainer container, bool flat, bool skipUnloadedServices)
			{
				for (ServiceContainer current = container; current != null; current = flat ? null : current.Parent as ServiceContainer)
				{
					if (current.Services == null)
					{
						continue;
					}
					lock (current.Services.SyncRoot)
					{
						foreach (DictionaryEntry entry in current.Services)
						{
							ServiceEntry serviceEntry = entry.Value as ServiceEntry;
							object service = serviceEntry != null ? serviceEntry.Service : entry.Value;
							if (service == null || (skipUnloadedServices && service is ServiceCreatorCallback))
							{
								continue;
							}
							this.services.Add(service);
						}
					}
				}
			}

			public object Current
			{
				get { return this.services[this.index]; }
			}

			public bool MoveNext()
			{
				return ++this.index < this.services.Count;
			}

			public void Reset()
			{
				this.index = -1;
			}
		}
	}
}
