/*
 * Keeps a flat list of resources for one snap-in. Nested sets passed to the single-item Add are
 * flattened by copying their items in. Lookup and removal by name compare each item's ID, while
 * command lookups compare menu items' CommandID. Most readers loop over a ToList snapshot, and
 * only ReleaseAll takes the lock. GetAllResources hands out the live list, which is what Merge
 * copies from another set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    public class ResourceSet : IResourceSet
    {
        private List<IResource> resources;
        private Type snapinType;
        private bool enabled;
        private string text = string.Empty;
        private readonly object resourcesLock = new object();

        public ResourceSet()
        {
            resources = new List<IResource>();
        }

        public void Release()
        {
        }

        public Type SnapInType
        {
            get { return snapinType; }
            set { snapinType = value; }
        }

        public string ID
        {
            // A set always reports an empty ID, so a nested set stored in another list matches
            // only a lookup for an empty name.
            get { return string.Empty; }
        }

        public ResourceType Type
        {
            get { return ResourceType.ResourceSet; }
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public void Add(IResource[] newResources)
        {
            // The array is added as given, so null entries and nested sets go in unchanged, unlike
            // with the single-item overload.
            resources.AddRange(newResources);
        }

        public void Add(IResource newResource)
        {
            // A nested set is not stored itself; its items are copied in, and a null argument is
            // ignored.
            if (newResource != null && newResource is IResourceSet)
            {
                Merge(newResource as IResourceSet);
            }
            else if (newResource != null)
            {
                resources.Add(newResource);
            }
        }

        public void Merge(IResourceSet resSet)
        {
            // The items are copied by reference, so both sets then hold the same resource objects.
            List<IResource> tmpResources = resSet.GetAllResources();

            if (tmpResources != null)
            {
                resources?.AddRange(tmpResources);
            }
        }

        public bool Contains(IResource target)
        {
            if (target != null && resources.Contains(target))
            {
                return true;
            }

            return false;
        }

        // Checks if a particular IResource exist
        public bool Contains(string name)
        {
            // With duplicate IDs this is true if any item matches, while GetResource returns the
            // first match.
            return resources.Any(res => res.ID == name);
        }

        public void RemoveResource(string internalName)
        {
            resources.RemoveAll(a => a.ID == internalName);
        }

        public void RemoveResource(IResource foundResource)
        {
            // The match is by ID, not by reference, so every item sharing the given resource's ID
            // is removed.
            resources.RemoveAll(a => a.ID == foundResource.ID);
        }

        public void RemoveAll()
        {
            resources.Clear();
        }

        public void ReleaseAll()
        {
            try
            {
                List<IResource> dockableFrames;
                lock (resourcesLock)
                {
                    // Only dockable and edit frames are selected, and other resources stay in the
                    // list. The snapshot is taken under the lock so that Release runs while the
                    // lock is not held.
                    dockableFrames = resources.Where(r => r is IDockableFrame || r is IEditFrame).ToList();
                }
                foreach (IResource resource in dockableFrames)
                {
                    // An exception here ends the loop in the catch below, so later frames are
                    // neither released nor removed.
                    resource.Release();
                    lock (resourcesLock)
                    {
                        resources.Remove(resource);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public IResource GetResource(string internalName)
        {
            return resources.FirstOrDefault(a => a.ID == internalName);
        }

        public IResource GetCommandResource(string commandID)
        {
            IResource foundResource = null;
            // Looping over a copy keeps the enumeration valid if the list changes while the loop
            // runs.
            List<IResource> resourcesCopy = resources.ToList();
            foreach (IResource res in resourcesCopy)
            {
                IMenuItemResource mIres = res as IMenuItemResource;
                if (mIres != null && mIres.CommandID == commandID)
                {
                    foundResource = res;
                    break;
                }
            }
            return foundResource;
        }

        public void FindMenuItems(List<string> listOfCommandIDs, Dictionary<string, IMenuItemResource> menuItems)
        {
            List<IResource> resourcesCopy = resources.ToList();
            foreach (IResource res in resourcesCopy)
            {
                IMenuItemResource mIres = res as IMenuItemResource;
                if (mIres != null)
                {
                    var title = mIres.CommandID;
                    // The caller's list is consumed. For example, with IDs A and B and menu items
                    // whose CommandIDs are A, A and B, the first A is stored and removed from the
                    // list, so the second A is skipped. The result is {A, B}, and the list ends up
                    // empty. IDs left in the list were not found.
                    if (string.Empty != title && listOfCommandIDs.Contains(title))
                    {
                        menuItems.Add(title, mIres);
                        listOfCommandIDs.Remove(title);
                    }
                }
            }
        }

        public List<IResource> GetAllResources()
        {
            // The live list is returned, so changes made by callers change the set.
            return resources; 
        }

        public List<string> GetAllResourcesIdentifiers()
        {
            List<string> resIDs = new List<string>();
            List<IResource> resourcesCopy = resources.ToList();
            foreach (IResource res in resourcesCopy)
            {
                resIDs.Add(res.ID);
            }
            return resIDs;
        }

        public void CultureChanged(System.Resources.ResourceManager rm)
        {
            try
            {
                List<IResource> resourcesCopy = resources.ToList();
                PropertySetter myProperty = new PropertySetter();
                foreach(IResource res in resourcesCopy)
                {
                    // Only menu and toolbar items get values from the new ResourceManager, each
                    // looked up by its ID.
                    if (res is IMenuItemResource || res is IToolBarResource)
                    {
                        myProperty.SetPropertiesFromResxFile(res.ID, res, rm, true);
                    }
                }
            }
            catch(Exception)
            {
            }
        }
    }
}
