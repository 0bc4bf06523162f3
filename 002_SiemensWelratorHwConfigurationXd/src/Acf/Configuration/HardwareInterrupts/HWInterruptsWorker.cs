using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Configuration.HardwareInterrupts
{
    /// <summary>
    /// Worker class for the HW Interrupts
    /// </summary>
    public class HWInterruptsWorker
    {
        #region Private Fields

        private readonly ICoreObjectCollection m_HwEventForLinks;

        #endregion Private Fields

        #region Private Properties

        private IConfigObject ConfigObject
        {
            get;
            set;
        }

        internal IConfigObject CpConfigObject
        {
            get
            {
                return ConfigObject;
            }
        }

        #endregion Private Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the HWInterruptsWorker class with the configuration object
        /// </summary>
        /// <param name="configObject">The associated configuration object</param>
        public HWInterruptsWorker(IConfigObject configObject)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }
            ConfigObject = configObject;
            // The link collection is read once, at construction; every later add and remove goes
            // to this same collection.
            m_HwEventForLinks = ConfigObject.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemBaseData.CreateHwEventFor);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        ///  Creates the link for the hw interrupt event for the SlaveDevice.
        /// </summary>
        /// <param name="slaveDevice">The slave device which should get an hw interrupt event.</param>
        internal void CreateLink(IConfigBase slaveDevice)
        {
            // The containment check makes this call idempotent, so a slave is never linked twice.
            if (!m_HwEventForLinks.Contains(slaveDevice.CoreObject))
            {
                m_HwEventForLinks.Add(slaveDevice.CoreObject);
            }
        }

        /// <summary>
        /// Removes the link for the hw interrupt event for the SlaveDevice.
        /// </summary>
        /// <param name="slaveDevice">The slave device which should no longer get a hw interrupt event</param>
        internal void RemoveLink(IConfigBase slaveDevice)
        {
            // Removing a slave that has no link does nothing.
            if (m_HwEventForLinks.Contains(slaveDevice.CoreObject))
            {
                m_HwEventForLinks.Remove(slaveDevice.CoreObject);
            }
        }

        /// <summary>
        /// Checks if the given slave device already has an hw interrupt event.
        /// </summary>
        /// <param name="slaveDevice">The slave device which should be checked for the hw interrupt event link.</param>
        internal bool CheckHWInterruptsLink(IConfigBase slaveDevice)
        {
            if (slaveDevice != null)
            {
                IConfigObject itemObject;
                foreach (ICoreObject hwEventItem in m_HwEventForLinks)
                {
                    // The links hold core objects, so each one is mapped back to a config object
                    // before comparing; entries that cannot be mapped are skipped.
                    itemObject = ConfigObject.ConfigObject.HwcnBasicsFacade.GetConfigObject(hwEventItem);
                    if ((itemObject != null) && itemObject.Equals(slaveDevice))
                    {
                        return true;
                    }
                }
            }
            // A null slave is reported as having no link.
            return false;
        }

        /// <summary>
        /// Returns the slaves which are available for the hw interrupt event
        /// </summary>
        /// <returns>All available slave devices</returns>
        internal IConfigObjectCollection GetAllSlaves()
        {
            // The head modules of the controller are the slaves offered in the grid.
            return NavigationUtilities.GetHeadModules(ConfigObject);
        }

        /// <summary>
        /// Creates the hw interrupt event link for all available slaves through the CreateLink method.
        /// </summary>
        internal void CreateLinksToAllSlaves()
        {
            foreach (IConfigBase configObject in GetAllSlaves())
            {
                // This pre-check repeats the mapping scan; CreateLink would skip existing links on
                // its own.
                if (!CheckHWInterruptsLink(configObject))
                {
                    CreateLink(configObject);
                }
            }
        }

        /// <summary>
        ///  Removes the hw interrupt event links of all available slaves.
        /// </summary>
        internal void RemoveAllLinks()
        {
            foreach (IConfigBase configObject in GetAllSlaves())
            {
                if (CheckHWInterruptsLink(configObject))
                {
                    RemoveLink(configObject);
                }
            }
        }

        #endregion Public Methods
    }
}
