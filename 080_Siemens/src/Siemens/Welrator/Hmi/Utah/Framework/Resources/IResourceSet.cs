/*
 * Since the set is an IResource, one set can be added to another; resources are added singly or by
 * array, merged in from another set, found by instance or internal name, and removed or released.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// The resources of one snap-in kept together, itself a resource.
	/// </summary>
	public interface IResourceSet : IResource
	{
		void Add(IResource[] newResources);
		void Add(IResource newResource);
		void Merge(IResourceSet resSet);
		bool Contains(IResource target);
		bool Contains(string name);
		void RemoveResource(string internalName);
		void RemoveResource(IResource foundResource);
		void RemoveAll();
		void ReleaseAll();
		IResource GetResource(string internalName);
		List<IResource> GetAllResources();
		List<string> GetAllResourcesIdentifiers();
	}
}
