/*
 * Maps types to weak references, resolving a lookup by exact key or else by the first cached type
 * assignable to the requested one, so asking for a base type or interface finds a derived entry.
 * InvalidCachedTypes lists keys whose object was collected or reports IsValid false, for the
 * caller to Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
	internal class SupplementTypeInheritanceCache
	{
		public void Add(Type supplementTypeInheritance, WeakReference weakReference)
		{
			// Dictionary.Add throws on a type already cached.
			m_Cache.Add(supplementTypeInheritance, weakReference);
		}

		public bool IsEmpty
		{
			get { return (!m_Cache.Any()); }
		}

		public IEnumerable<Type> CachedTypes
		{
			get { return (m_Cache.Keys.ToList()); }
		}

		public IEnumerable<Type> InvalidCachedTypes
		{
			// Returns a copied list, so callers can Remove each entry while iterating it.
			get { return ((from t in m_Cache where ((t.Value.Target == null) || (((IFObject)t.Value.Target).IsValid == false)) select t.Key).ToList()); }
		}

		public void Remove(Type type)
		{
			Type cachedType = GetCachedType(type);

			if (cachedType == null)
			{
				throw new InvalidOperationException(String.Format("Specified type {0} is not in cache.", type));
			}

			m_Cache.Remove(cachedType);
		}

		public bool TryGetValue(Type type, out WeakReference weakReference)
		{
			weakReference = null;

			Type cachedType = GetCachedType(type);

			if (cachedType != null)
			{
				weakReference = m_Cache[cachedType];
			}

			return (weakReference != null);
		}

		private Type GetCachedType(Type type)
		{
			if (m_Cache.ContainsKey(type) == false)
			{
				// With several assignable keys, the dictionary's enumeration order decides which
				// one is returned.
				return (m_Cache.Keys.FirstOrDefault(t => type.IsAssignableFrom(t)));
			}

			return (type);
		}

		private readonly Dictionary<Type, WeakReference> m_Cache = new Dictionary<Type, WeakReference>();
	}
}
