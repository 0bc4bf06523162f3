using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A hashtable that allows many values for
	/// one key.  This is an extension of the Hashtable
	/// class.  Some functions overload base functions 
	/// that assume keys are unique. 
	/// </summary>
	public class ResourcesT : Hashtable
	{
		/// <summary>
		/// Overload the base Add method so we can handle
		/// duplicate keys.
		/// </summary>
		/// <param name="key">the key to search for</param>
		/// <param name="val">the value for the key</param>
		public void Add(string key, IResource val)
		{
			ResourceSet rcs = null;

			// Each key maps to a ResourceSet. A single resource is wrapped in a new set, so later
			// Adds under the same key can append to it.
			if (!Contains(key))
			{
				if (val is ResourceSet)
				{
					base.Add(key, val);
				}
				else
				{
					rcs = new ResourceSet();
					rcs.Add(val);
					base.Add(key, rcs);
				}
			}
			else
			{
				// This assumes every stored value is a ResourceSet. A value put in through the
				// base Hashtable API would fail this cast.
				rcs = (ResourceSet)this[key];

				// A null resource is ignored when the set already exists.
				if (rcs != null && val != null)
				{
					rcs.Add(val);
				}
			}
		}
	
		/// <summary>
		/// Remove an element from a set of resources.
		/// </summary>
		/// <param name="key">which resource set to look at</param>
		/// <param name="name">the name of the resource to remove</param>
		/// <returns>true if removed; false if not</returns>
		public bool Remove(string key, string name)
		{
			if (!Contains(key))
			{
				return false;
			}

			ResourceSet rcs = (ResourceSet)this[key];

			if (rcs != null && rcs.Contains(name))
			{
				rcs.RemoveResource(name);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Remove a single resource from the resources
		/// </summary>
		/// <param name="name">to be removed</param>
		public void Remove(string name)
		{
			// Only the first set found that contains the name is changed. Copies in other sets
			// remain.
			IResourceSet rs = FindSet(name);

			if (rs != null)
			{
				rs.RemoveResource(name);
			}
		}

		/// <summary>
		/// Get the entire set of resources
		/// </summary>
		/// <param name="key">the factor to determine which resource set to get</param>
		/// <returns>IResource object</returns> 
		public IResource GetResourceSet(string key)
		{
			IResource rs=null;

			if (Contains(key))
			{
				// When the key is missing, the result is null.
				rs = (ResourceSet)this[key];
			}

			return rs;
		}

		/// <summary>
		/// Find the set with a resource contained in it
		/// </summary>
		/// <param name="name">name to search for in the set</param>
		/// <returns>IResourceSet object</returns>
		private IResourceSet FindSet(string name)
		{
			IDictionaryEnumerator enumerator = GetEnumerator();

			while (enumerator.MoveNext())
			{
				IResourceSet resSet = enumerator.Value as IResourceSet;

				if (resSet != null && resSet.Contains(name))
				{
					return resSet;
				}
			}

			return null;
		}
	}
}
