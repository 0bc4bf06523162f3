using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// Chooses the object an address overview starts from, based on the subtype of the selected
    /// configuration object.
    /// </summary>
    internal static class AddressOverViewHelper
    {
        /// <summary>
        /// Returns configObject unchanged unless it is a master system or I/O system with a linked
        /// "Parent"; the result may be null when no controller, parent or CPU is found.
        /// </summary>
        internal static IConfigBase GetInitializer(IConfigBase configObject)
        {
            IConfigBase addressOverviewInitializer = configObject;
            if (Subtype.Get(configObject.CoreObject).Mastersystem)
            {
                IConfigBase linkedCpDp = configObject.LinkAccess.GetLinkedObject("Parent");
                if (linkedCpDp != null)
                {
                    // initializer should be the projected Proxy object in master system so that, all modules in slave system of same device will be shown.
                    IConfigBase proxyObject = linkedCpDp.LinkAccess.GetLinkedObject("Controller");
                    if (proxyObject == null)
                    {
                        proxyObject = linkedCpDp.LinkAccess.GetLinkedObject("Parent");
                    }

                    addressOverviewInitializer = proxyObject;

                    // When CPDP is added inside cpu, we are getting CPDP as initializer which is wrong.
                    // initializer should be the master system when CpDp is added inside CPU
                    if (DeviceItemType.Get(linkedCpDp.ConfigObject).Cp)
                    {
                        addressOverviewInitializer = configObject;
                    }
                }
            }
            else if (Subtype.Get(configObject.CoreObject).IOSystem)
            {
                IConfigBase linkedCpDp = configObject.LinkAccess.GetLinkedObject("Parent");
                if (linkedCpDp != null)
                {
                    IConfigBase containerObject = linkedCpDp.LinkAccess.GetLinkedObject("Parent");

                    IConfigBase cpu = null;
                    if (containerObject != null)
                    {
                        cpu = containerObject.LinkAccess.GetLinkedObject("Parent");

                        // When the grandparent is not a CPU, fall back to the container of the
                        // intermediate object.
                        if (!DeviceItemType.IsCpu(cpu))
                        {
                            cpu = NavigationUtilities.GetContainer(containerObject);
                        }
                    }

                    // Stays null when the intermediate container link is missing.
                    addressOverviewInitializer = cpu;

                    // When CPDP is added, we are getting CPDP as initializer which is wrong.
                    // initializer should be the I/O system when CpDp is added
                    if (DeviceItemType.Get(linkedCpDp.ConfigObject).Cp)
                    {
                        addressOverviewInitializer = configObject;
                    }
                }
            }
            return addressOverviewInitializer;
        }
    }
}
