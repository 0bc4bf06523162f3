/*
 * Reads and writes the role, ring ports and diagnosis flag of the MRP instances of an interface
 * submodule. The navigator finds the interface of an instance and the instances of an interface.
 * Roles are read and written on the interface by instance number through MultipleMrpUtilities. The
 * instance number itself is read from a persistent expando attribute on the instance. The
 * diagnosis flag goes either to an interface attribute or to an expando attribute on the instance
 * with the given number, depending on DiagnosisOnInterface.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp
{
    /// <summary>
    /// Role, ports and diagnosis of the MRP instances of an interface. With one instance in use (MRP, not multiple MRP)
    /// instance 1's diagnosis lives on the interface (PnMrpDiagnosis), otherwise on the instance (PnInstanceDiagnostics).
    /// </summary>
    internal class MrpInstanceHelper : IMrpInstanceHelperInternal
    {
        /// <summary>
        /// The expando attribute set holding the per-instance values (the instance number and the
        /// instance diagnosis); the interface's diagnosis attribute is read through AttributeAccess
        /// instead.
        /// </summary>
        private static readonly string s_ExpandoSet = typeof(IPersistentExpandoData).FullName;
        private const string c_InstanceNumber = "PnInstanceNumber";
        private const string c_InstanceDiagnostics = "PnInstanceDiagnostics";
        private const string c_MrpDiagnosis = "PnMrpDiagnosis";

        private readonly IMrpInstanceNavigator m_Navigator;

        public MrpInstanceHelper(IMrpInstanceNavigator navigator)
        {
            // A null navigator is replaced by the default MrpInstanceNavigator, so every method
            // can rely on m_Navigator.
            m_Navigator = navigator ?? new MrpInstanceNavigator();
        }

        public int GetMrpInstanceNumber(ICoreObject mrpInstance)
        {
            // A null instance gives 0 without reading any attribute.
            return mrpInstance == null ? 0 : mrpInstance.GetAttribute<int>(s_ExpandoSet, c_InstanceNumber);
        }

        public PnMrpRole GetMultipleRole(ICoreObject mrpInstance)
        {
            IConfigObject interfaceSubmodule = m_Navigator.GetInterfaceSubmodule(mrpInstance)?.GetConfigObject();
            // With no interface found, the result is NotInRing; otherwise the role stored on the
            // interface for this instance's number is returned.
            return interfaceSubmodule == null ? PnMrpRole.NotInRing : interfaceSubmodule.GetMultipleRole(GetMrpInstanceNumber(mrpInstance));
        }

        public IList<PnMrpRole> GetSupportedMrpRoles(ICoreObject mrpInstance)
        {
            IConfigObject interfaceSubmodule = m_Navigator.GetInterfaceSubmodule(mrpInstance)?.GetConfigObject();
            // The supported roles come from the interface as a whole, so every instance of the
            // same interface gets the same list; there is an empty list when no interface is
            // found.
            return interfaceSubmodule == null ? new List<PnMrpRole>() : MultipleMrpUtilities.GetSupportedMrpRoles(interfaceSubmodule);
        }

        public void SetMrpRole(PnMrpRole mrpRole, ICoreObject interfaceSubmodule, int mrpInstanceNumber)
        {
            IConfigObject configObject = interfaceSubmodule?.GetConfigObject();
            if (configObject != null)
            {
                // The role is stored on the interface under the instance number, not on the
                // instance object; a null interface writes nothing.
                MultipleMrpUtilities.SetMultipleMRPRole(configObject, mrpInstanceNumber, mrpRole);
            }
        }

        public IEnumerable<ICoreObject> GetSelectedPorts(ICoreObject mrpInstance)
        {
            if (mrpInstance == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            using (ICoreObjectCollection ports = mrpInstance.GetLinkedObjects(DomainInstanceData.DomainInstanceToPorts))
            {
                // ToList copies the ports before the using block disposes the collection, so the
                // returned sequence stays valid; null entries are dropped.
                return ports == null ? new List<ICoreObject>() : ports.Cast<ICoreObject>().Where(p => p != null).ToList();
            }
        }

        public bool GetMrpDiagnosis(ICoreObject interfaceSubmodule, int mrpInstanceNumber)
        {
            IConfigObject configObject = interfaceSubmodule?.GetConfigObject();
            if (configObject == null)
            {
                return false;
            }
            // Picks where the flag lives, so that the getter and the setter always use the same
            // place for a given number.
            if (DiagnosisOnInterface(configObject, mrpInstanceNumber))
            {
                return configObject.AttributeAccess.GetAnyAttribute<bool>(c_MrpDiagnosis, new AttributeAccessCode(), false);
            }
            ICoreObject instance = Instance(interfaceSubmodule, mrpInstanceNumber);
            // With no instance carrying that number, the result is false.
            return instance != null && instance.GetAttribute<bool>(s_ExpandoSet, c_InstanceDiagnostics);
        }

        public void SetMrpDiagnosis(ICoreObject interfaceSubmodule, int mrpInstanceNumber, bool value)
        {
            IConfigObject configObject = interfaceSubmodule?.GetConfigObject();
            if (configObject == null)
            {
                return;
            }
            if (DiagnosisOnInterface(configObject, mrpInstanceNumber))
            {
                configObject.AttributeAccess.SetAnyAttribute<bool>(c_MrpDiagnosis, value);
                return;
            }
            ICoreObject instance = Instance(interfaceSubmodule, mrpInstanceNumber);
            // With no instance carrying that number, the value is dropped without notice.
            if (instance != null)
            {
                CoreAttributeAccess.SetAttribute(instance, c_InstanceDiagnostics, s_ExpandoSet, value);
            }
        }

        private static bool DiagnosisOnInterface(IConfigObject interfaceSubmodule, int mrpInstanceNumber)
        {
            // For example, number 1 with multiple instances inactive uses the interface attribute;
            // number 1 with multiple instances active, or any other number, uses the instance.
            return mrpInstanceNumber == 1 && !MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule);
        }

        private ICoreObject Instance(ICoreObject interfaceSubmodule, int mrpInstanceNumber)
        {
            // Only the first instance with a matching number is used if several share it.
            return m_Navigator.GetMrpInstances(interfaceSubmodule).FirstOrDefault(i => GetMrpInstanceNumber(i) == mrpInstanceNumber);
        }
    }
}
