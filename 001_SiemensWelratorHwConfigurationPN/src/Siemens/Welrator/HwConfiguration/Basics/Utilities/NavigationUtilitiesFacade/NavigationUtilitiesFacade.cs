using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade
{
    /// <summary>The navigation of the hardware model through <see cref="NavigationUtilities"/>.</summary>
    public class NavigationUtilitiesFacade : INavigationUtilitiesFacade
    {
        public ICoreObjectCollection GetInterfaceSubmodules(ICoreObject deviceItem)
        {
            return NavigationUtilities.GetInterfaceSubmodules(deviceItem);
        }

        public ICoreObjectCollection GetInterfacesOfSubnet(ICoreObject subnet)
        {
            return new CoreObjects(NavigationUtilities.GetInterfacesOfSubnet(subnet.GetConfigObject()).Select(i => i.CoreObject));
        }

        public ICoreObject GetControllerOfDevice(ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade facade)
        {
            return NavigationUtilities.GetControllerOfDevice(deviceInterfaceSubmodule);
        }

        public ICoreObject GetCoreObjectById(ICoreObject contextObject, ObjectId id)
        {
            return contextObject?.Context?.LookupInstance(id);
        }

        private sealed class CoreObjects : List<ICoreObject>, ICoreObjectCollection
        {
            public CoreObjects(IEnumerable<ICoreObject> objects) : base(objects)
            {
            }

            /// <summary>The persistence the listed objects belong to (that of the first; null while empty).</summary>
            public ICorePersistence CorePersistence => Count > 0 ? this[0].Persistence : null;

            /// <summary>How many objects are loaded at once; the list holds them all, so it only keeps the value.</summary>
            public int PageSize { get; set; }

            /// <summary>What is loaded with the objects; the list holds them loaded, so it only keeps the value.</summary>
            public ILoadParams LoadParams { get; set; }

            public ICoreObject this[ObjectId id] => Find(o => o != null && o.Id.Equals(id));

            public ICoreObject this[object key] => key is ObjectId id ? this[id] : null;

            /// <summary>Whether the list is to be taken as read-only (kept as set; the list itself holds no lock).</summary>
            public bool IsReadOnly { get; set; }

            /// <summary>The type of the first object (null while empty).</summary>
            public Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo Type => Count > 0 && this[0] != null ? this[0].GetObjectType() : null;

            /// <summary>A plain list: selected by no filter and in no order, with no keyed view.</summary>
            public Siemens.Automation.ObjectFrame.Filter.FilterCondition Filter => null;

            public Siemens.Automation.ObjectFrame.Filter.SortCondition Sort => null;

            public ICoreObjectDictionary Dictionary => null;

            public void Dispose()
            {
            }
        }
    }
}
