/*
 * Gives a module a read-only string property whose value is the name of the IO system its
 * interface submodule belongs to. The constructor builds a ThinPropertyAdapter on the module's
 * core object, with GetHandler as its only value source. When the property is read, GetHandler
 * picks controller-side or device-side navigation to find the IO system and returns its name, or
 * an empty string when no IO system is found.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// This class provides the functionality to manage the different thin property adapter for all synchronized attributes
    /// </summary>
    public class PropertyAdapterManager
    {
        #region IO system attribute

        private IConfigBase m_Module;
        private ThinPropertyAdapter m_IOSystemPropertyAdapter;

        public PropertyAdapterManager(IConfigBase module, string propertyAdapterId)
        {
            // When module is null, no adapter is built, so IOSystemPropertyAdapter returns null
            // and GetHandler is never wired.
            if(null != module)
            {
                m_Module = module;
                m_IOSystemPropertyAdapter = new ThinPropertyAdapter(m_Module, m_Module.CoreObject)
                {
                    PropertyName = propertyAdapterId,
                    PropertyType = typeof(string),
                    GetHandler = GetHandler,
                    SetHandler = null,
                    PropertyValidationValidateValue = null,
                    ReadOnly = true
                };
            }
        }

        /// <summary>
        /// returns the thin property adapter of the IO system
        /// </summary>
        public ThinPropertyAdapter IOSystemPropertyAdapter
        {
            get
            {
                return m_IOSystemPropertyAdapter;
            }
        }

        private object GetHandler(PropertyAdapterBase info)
        {
            return GetIOSystemName();
        }

        private string GetIOSystemName()
        {
            // Starts as an empty string so a submodule with no IO system still yields a string
            // value instead of null.
            string ioSystemName = "";
            IConfigBase ioSystem = GetIOSystemFromPnIOInterfaceSubmodule(m_Module);

            if (ioSystem != null)
            {
                ioSystemName = AttributeUtilities.GetName((IConfigObject)ioSystem);
            }

            return ioSystemName;
        }

        private IConfigBase GetIOSystemFromPnIOInterfaceSubmodule(IConfigBase subModule)
        {
            IConfigBase configBase = null;

            // Any submodule not recognised as a controller interface is treated as a device
            // interface and goes through the device-side navigation.
            if (AttributeUtilities.IsControllerInterfaceSubmodule(subModule))
            {
                configBase = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(subModule);
            }
            else
            {
                configBase = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(subModule);
            }

            return configBase;
        }
        #endregion
    }
}
