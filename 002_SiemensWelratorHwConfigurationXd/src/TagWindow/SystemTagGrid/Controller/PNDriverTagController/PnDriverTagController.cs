/*
 * Picks and refreshes the system constants shown for a PN Driver configuration. UpdateSystemTags
 * stores the selected object, resets the cached controller targets and chooses one of four
 * PnDriverTagControllerUtils queries by the kind of object. It then hands the result to the base
 * class, which keeps it as the master list and shows only the entries that pass the current filter
 * value. HMI base device items are redirected to a module found on their rack before the query
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller.PNDriverTagController
{
    /// <summary>
    /// TagController for PNDevice and PnDriver
    /// </summary>
    internal class PnDriverTagController : TagControllerBase
    {
        /************************************************************/
        /*
         * Class: PNDriverTagController
         * This class updates the TagBrowsable for PnDriver
         **********************************************************/

        /// <summary>
        /// Helper that fetches the system constants for PnDriver
        /// </summary>
        private PnDriverTagControllerUtils m_pnDriverTagControllerUtils;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adapter"></param>
        internal PnDriverTagController(IPropertyAdapter adapter) : base(adapter) { }
        /// <summary>
        /// Will be called when tags has to be refreshed
        /// </summary>
        /// <param name="coreObject"></param>
        public override void UpdateSystemTags(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
            // The working context is looked up only on the first call; later calls keep it even
            // when a different object is passed.
            if (m_WorkingContext == null)
            {
                m_WorkingContext = TagUtility.GetWorkingContextFromCoreObject(m_CoreObject);

            }

            // Clearing the cached controller targets makes the ControllerTargets property
            // recompute them for the new object on its next read.
            m_ControllerTargets = null;

            m_SettingsService = TagUtility.SettingsService(m_WorkingContext);

            // create an instance of PnDriverTagControllerUtils
            // to fetch system constants for PnDriver
            m_pnDriverTagControllerUtils = (new PnDriverTagControllerUtils(coreObject));

            ICollection<SystemTagBrowsables> tagCollection = null;
            // The checks run in order, so an object that matches several kinds takes the first
            // branch. Anything that is not a device, a CPU or a system HMI base device item uses
            // the non-CPU query on the object itself.
            if (DeviceItemType.IsDevice(m_CoreObject))
            {
                tagCollection = m_pnDriverTagControllerUtils.GetSystemTagsForPnDriver(m_CoreObject);
            }
            else if (DeviceItemType.IsCpu(m_CoreObject))
            {
                tagCollection = m_pnDriverTagControllerUtils.RetrievePnDriverCpuSystemTags(m_CoreObject);
            }
            else if (IsSystemHmiAndBaseDeviceItem(m_CoreObject))
            {
                ICoreObject hmiIECoreObject = GetHmiIECoreObject(m_CoreObject);
                tagCollection = m_pnDriverTagControllerUtils.RetrieveNonCpuPnDriverSystemTags(hmiIECoreObject);
            }
            else
            {
                tagCollection = m_pnDriverTagControllerUtils.RetrieveNonCpuPnDriverSystemTags(m_CoreObject);
            }

            // A null result empties the grid. Otherwise the full list is kept so that a later
            // filter change can refilter it without querying again, and the adapter's value, which
            // must be a SystemConstantsFilter, decides what is shown now.
            if (tagCollection != null)
            {
                m_SystemTagsMasterList = tagCollection.ToList();
                FilterSystemTags(tagCollection, (SystemConstantsFilter)m_PropertyAdapter.PropertyValue);
            }
            else
            {
                ClearBrowsables();
            }
        }

        /// <summary>
        /// True only when the object is a system HMI and is also of the BaseDeviceItemData type.
        /// </summary>
        private bool IsSystemHmiAndBaseDeviceItem(ICoreObject coreObject)
        {
            return TagUtility.IsSystemHmi(coreObject) && coreObject.IsTypeOf(BaseDeviceItemData.FullName);
        }

        /// <summary>
        /// Goes from the object to its rack, lists the rack's modules (passing true to
        /// GetModulesOfRack) and returns the core object at index 1, the second entry, so the rack
        /// must hold at least two modules.
        /// </summary>
        private ICoreObject GetHmiIECoreObject(ICoreObject coreObject)
        {
            IConfigObject rackConfigObject = (IConfigObject)NavigationUtilities.GetRack(coreObject).GetConfigObject();
            IBaseConfigObjectCollection modules = (IBaseConfigObjectCollection)NavigationUtilities.GetModulesOfRack(rackConfigObject, true);
            return modules[1].CoreObject;
        }
    }
}
