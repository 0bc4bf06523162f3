using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
	/// <summary>
	/// The failsafe object factory that keeps what it created (written from its interface, the registrations that name
	/// it and the cache beside it, which nothing else uses): per core object a <see cref="SupplementTypeInheritanceCache"/>
	/// of weak references, so a core object asked for again as a type that a kept object is gives that object while it
	/// lives and is valid; the failsafe object factory creates the others. <see cref="CleanCache"/> drops them all.
	/// </summary>
	public class SupplementCachingFailsafeObjectFactory : AbstractFactory, ISupplementCachingFailsafeObjectFactory
	{
		private readonly Dictionary<ICoreObject, SupplementTypeInheritanceCache> m_Caches = new Dictionary<ICoreObject, SupplementTypeInheritanceCache>();

		public SupplementCachingFailsafeObjectFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
		}

		protected override void RegisterServices()
		{
		}

		public T Create<T>(ICoreObject coreObject) where T : class, IFObject
		{
			return Cached<T>(coreObject) ?? Keep(coreObject, Resolve<IFailsafeObjectFactory>().Create<T>(coreObject));
		}

		public T Create<T>(IFObject obj) where T : class, IFObject
		{
			ICoreObject coreObject = obj?.ExtractEncapsulatedCoreObject();
			return Cached<T>(coreObject) ?? Keep(coreObject, Resolve<IFailsafeObjectFactory>().Create<T>(obj));
		}

		public bool TryCreate<T>(ICoreObject coreObject, out T fObject) where T : class, IFObject
		{
			fObject = Cached<T>(coreObject);
			if (fObject != null)
			{
				return true;
			}
			if (!Resolve<IFailsafeObjectFactory>().TryCreate(coreObject, out fObject))
			{
				return false;
			}
			Keep(coreObject, fObject);
			return true;
		}

		public void CleanCache()
		{
			m_Caches.Clear();
		}

		private T Cached<T>(ICoreObject coreObject) where T : class, IFObject
		{
			if (coreObject == null || !m_Caches.TryGetValue(coreObject, out SupplementTypeInheritanceCache cache))
			{
				return null;
			}
			foreach (Type invalid in cache.InvalidCachedTypes)
			{
				cache.Remove(invalid);
			}
			return cache.TryGetValue(typeof(T), out WeakReference kept) ? kept.Target as T : null;
		}

		private T Keep<T>(ICoreObject coreObject, T fObject) where T : class, IFObject
		{
			if (coreObject == null || fObject == null)
			{
				return fObject;
			}
			if (!m_Caches.TryGetValue(coreObject, out SupplementTypeInheritanceCache cache))
			{
				m_Caches[coreObject] = cache = new SupplementTypeInheritanceCache();
			}
			if (!cache.TryGetValue(fObject.GetType(), out WeakReference _))
			{
				cache.Add(fObject.GetType(), new WeakReference(fObject));
			}
			return fObject;
		}
	}
}
