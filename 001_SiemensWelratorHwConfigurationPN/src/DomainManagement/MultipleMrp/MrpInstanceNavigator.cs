/*
 * Follows the object-model links between an interface submodule and its MRP instances, in both
 * directions. A null input gives null or an empty sequence. The interface's link collection is
 * copied into a list before the collection is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp
{
    /// <summary>Navigation between an interface submodule and its MRP instances (the domain instances it links).</summary>
    internal class MrpInstanceNavigator : IMrpInstanceNavigator
    {
        public ICoreObject GetInterfaceSubmodule(ICoreObject mrpInstance)
        {
            return mrpInstance?.GetLinkedObject(DomainInstanceData.DomainInstanceToInterface);
        }

        public IEnumerable<ICoreObject> GetMrpInstances(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            using (ICoreObjectCollection instances = interfaceSubmodule.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances))
            {
                // Null entries are dropped, and the list outlives the disposed collection.
                return instances == null ? new List<ICoreObject>() : instances.Cast<ICoreObject>().Where(i => i != null).ToList();
            }
        }
    }
}
