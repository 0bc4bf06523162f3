using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.CsiInterop;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    /// <summary>
    /// PN Drive In Device Manager tag window
    /// </summary>
    internal class PnDriveTagController : TagControllerBase
    {
        // Fields for divided functionality classes.
        private TagControllerUtils m_tagControllerUtils;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="adapter">property of the spread view</param>
        internal PnDriveTagController(IPropertyAdapter adapter)
            : base(adapter)
        {
        }

        /// <summary>
        /// This method updates system tags.
        /// </summary>
        /// <param name="coreObject">CoreObject</param>
        public override void UpdateSystemTags(Automation.ObjectFrame.ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
            // The working context is resolved only on the first call, so later calls keep it even
            // when a different core object is passed.
            if (m_WorkingContext == null)
            {
                m_WorkingContext = TagUtility.GetWorkingContextFromCoreObject(m_CoreObject);
            }

            // Controller targets are cleared so they are not reused from a previous core object.
            m_ControllerTargets = null;

            m_SettingsService = TagUtility.SettingsService(m_WorkingContext);

            // Recreated on each call because the utilities are bound to the current core object.
            m_tagControllerUtils = new TagControllerUtils(coreObject);

            System.Collections.Generic.ICollection<SystemTagBrowsables> systemTags = null;

            // Order matters: the device check comes before the CPU check, and anything that is
            // neither is treated as a non-CPU module.
            if (DeviceItemType.IsDevice(m_CoreObject))
            {
                 systemTags = m_tagControllerUtils.GetSystemTagsForDevice(m_CoreObject);
            }
            else if (DeviceItemType.IsCpu(m_CoreObject))
            {
                systemTags = m_tagControllerUtils.RetrieveCpuSystemTags(m_CoreObject);
            }

            else
            {
                // Extract com system tags from the project. 
                systemTags = m_tagControllerUtils.RetrieveNonCpuSystemTags(m_CoreObject);
            }

            // If no errors exist for retrieving the system tags
            if (systemTags != null)
            {
                // Keeps an unfiltered copy so the filter can be applied again later without
                // retrieving the tags again.
                m_SystemTagsMasterList = systemTags.ToList();

                //If filter (All system constants) accept everything
                FilterSystemTags(systemTags, (SystemConstantsFilter)m_PropertyAdapter.PropertyValue);
            }
            else
            {
                // Clear the property. The property is a ArrayListBrowsable and will remain only if the 
                // property value wasn’t set.
                ClearBrowsables();
            }
        }
    }
}
