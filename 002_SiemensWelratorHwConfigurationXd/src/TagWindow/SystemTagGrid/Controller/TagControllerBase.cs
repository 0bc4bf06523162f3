/*
 * Holds the state and behavior shared by controllers that fill the system constants grid. A
 * derived UpdateSystemTags sets the core object, working context and settings service, stores the
 * full tag list in m_SystemTagsMasterList and calls FilterSystemTags. FilterSystemTags replaces
 * the children of the root browsable with the tags that match a hardware, software or show-all
 * filter. When the property adapter's filter value changes, the handler saves the new value under
 * a setting keyed by the object's subtype and refilters the stored master list. The location
 * navigator methods open the device view for an owner object or a tag's device item, unless the
 * first controller target supports system constants without tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    internal abstract class TagControllerBase : ISystemTagController, IDisposable
    {
        #region datamembers

        internal IPropertyAdapter m_PropertyAdapter;
        internal SystemTagBaseBrowsable m_RootBrowsable;
        internal List<SystemTagBrowsables> m_SystemTagsMasterList;
        internal IWorkingContext m_WorkingContext;
        internal ICoreObject m_CoreObject;
        internal ISettingsService m_SettingsService;
        /// <summary>
        /// Cached result of TagUtility.GetControllerTargets; null means it has not been computed
        /// yet, and derived controllers reset it when the object changes.
        /// </summary>
        internal ICoreObject[] m_ControllerTargets;
        #endregion
        #region Constructor
        internal TagControllerBase(IPropertyAdapter adapter)
        {
            // The handler is attached here so filter changes apply at once, and it stays attached
            // until Dispose.
            m_PropertyAdapter = adapter ?? throw new ArgumentNullException("adapter");
            m_PropertyAdapter.PropertyChanged += SystemConstantFilterPropertyAdapter_PropertyChanged;

            m_SystemTagsMasterList = new List<SystemTagBrowsables>();
            m_RootBrowsable = new SystemTagBrowsables();
        }
        #endregion
        #region properties
        IBrowsable ISystemTagController.SystemTagRootBrowsable => m_RootBrowsable;

        protected ICoreObject[] ControllerTargets
        {
            get
            {
                // Computed on the first read from m_CoreObject and reused afterwards, so
                // m_CoreObject must be set before this is read.
                return m_ControllerTargets ?? (m_ControllerTargets =

                       TagUtility.GetControllerTargets(m_CoreObject, m_CoreObject.LoadHwcnBasicsFacadeDlc()));
            }
        }
        protected bool SupportSystemConstantsWithoutTags

        {

            get
            {

                // Only the first controller target is asked; with an empty target array
                // FirstOrDefault passes null.
                return TagUtility.SupportsSystemContantsWithoutTags(ControllerTargets.FirstOrDefault());
            }

        }
        #endregion
        #region methode
        public void Dispose()
        {
            // Drops the object, context and settings references and detaches the filter handler;
            // the root browsable and the master list are kept.
            m_CoreObject = null;
            m_WorkingContext = null;
            m_SettingsService = null;
            m_PropertyAdapter.PropertyChanged -= SystemConstantFilterPropertyAdapter_PropertyChanged;
        }


        /// <summary>
        /// Applies system constant filter to be displayed in the grid.
        /// </summary>
        /// <param name="tagList">The collection of tags list which are required to be filtered.</param>
        /// <param name="filterValue">Filter value based on which the tags are required to be filtered .</param>
        protected void FilterSystemTags(ICollection<SystemTagBrowsables> tagList, SystemConstantsFilter filterValue)
        {
            // code to filter from available list
            IEnumerable<SystemTagBrowsables> filteredTags = null;
            // Any filter value other than the hardware and software cases shows the whole list,
            // including tags with an empty or null TagType, which the software filter excludes.
            // Example: the types "HW_Device", "Event_Cyclic" and "" give one tag under the
            // hardware filter, one under the software filter, and all three under show-all.
            switch (filterValue)
            {
                case SystemConstantsFilter.ShowHardwareConstants:
                    filteredTags = tagList.Where(tag => IsHardwareTag(tag));
                    break;

                case SystemConstantsFilter.ShowSoftwareConstants:
                    filteredTags = tagList.Where(tag => (false == string.IsNullOrEmpty(tag.TagType)) && (IsHardwareTag(tag) != true));
                    break;
                default:
                    filteredTags = tagList;
                    break;
            }
            // The query is deferred, so tagList must not be the root's own child collection, which
            // is emptied here before the query runs.
            ClearBrowsables();
            if (filteredTags != null && filteredTags.Any())
            {
                foreach (SystemTagBrowsables item in filteredTags)
                {
                    m_RootBrowsable.ChildBrowsables.Add(item);
                }
            }

        }

        /// <summary>
        /// Clears the Browsable's container.
        /// </summary>
        protected void ClearBrowsables()
        {
            // Each entry of a BrowsableCollection built from the root's children is removed from
            // the root, leaving the root empty for the next fill.
            using (BrowsableCollection browsableCollection = new BrowsableCollection(m_RootBrowsable.ChildBrowsables))
            {
                //System constants can be filtered. so clear them before adding more items.
                foreach (IBrowsable browsable in browsableCollection)
                {
                    m_RootBrowsable.ChildBrowsables.Remove(browsable);
                }
            }
        }

        /// <summary>
        /// Checks whether the tag is a hardware tag.
        /// </summary>
        /// <param name="tag">Tag that has to be checked.</param>
        /// <returns>IF TRUE, then the tag is a hardware tag else FALSE.</returns>
        private bool IsHardwareTag(SystemTagBrowsables tag)
        {
            // The type is compared case-insensitively. For example, "hw_SubModule", "Event_HwInt"
            // and "any" all count as hardware. A null TagType is not hardware.
            return tag.TagType != null && (tag.TagType.ToUpperInvariant().StartsWith("HW") || (tag.TagType.ToUpperInvariant() == "EVENT_HWINT") || tag.TagType.ToUpperInvariant().Equals("ANY"));
        }
        /// <summary>
        /// Reads the type of the property based on given values.
        /// </summary>
        private void SystemConstantFilterPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Changes are ignored while the adapter is disabled, before UpdateSystemTags has set
            // the object and the settings service, after Dispose, or when the value is null.
            if (m_PropertyAdapter.Enable
                && m_CoreObject != null
                && m_SettingsService != null
                && m_PropertyAdapter.PropertyValue != null)
            {
                SystemConstantsFilter newValue = (SystemConstantsFilter)m_PropertyAdapter.PropertyValue;
                // The setting key ends with the first part of the object's subtype, so each
                // subtype keeps its own saved filter; the value is stored as the enum's integer.
                string setting = string.Format("{0}/{1}", "Hwcn/SystemConstantsFilterData/FilterSystemConstants", Subtype.Get(m_CoreObject).GetPart(0));
                //Persist the changed value for setting
                if (m_SettingsService != null
                    && m_SettingsService.SettingExists(setting))
                {
                    m_SettingsService.SetValue(setting, Convert.ToInt32(newValue));
                }
                else
                {
                    // A missing setting is first created from the FilterTemplate, and then the
                    // value is written.
                    m_SettingsService.CreateSetting(setting, "Siemens.Welrator.HwConfiguration.XddBusinessLogic.FilterTemplate");
                    m_SettingsService.SetValue(setting, Convert.ToInt32(newValue));
                }
                // Refilters the stored master list without querying the model again.
                FilterSystemTags(m_SystemTagsMasterList, newValue);
            }
        }

        ILocationNavigator ISystemTagController.GetLocationNavigator(IBLTag tag)
        {
            ILocationNavigator result = null;
            // When the first controller target supports system constants without tags, no
            // navigator is offered. Otherwise the tag, which must be an IBusinessLogicObject, is
            // followed over its BelongsTo link to its device item, and a Device view navigator is
            // made for that item's config object. Null is returned if either step finds nothing.
            if (!SupportSystemConstantsWithoutTags)
            {
                ICoreObject deviceItem = ((IBusinessLogicObject)tag).CoreObject.GetLinkedObject("BelongsTo");
                if (deviceItem != null)
                {
                    IHwcnBasicsFacade faceade = deviceItem.LoadHwcnBasicsFacadeDlc();
                    IConfigBase configObject = faceade.GetConfigObject(deviceItem);
                    if (configObject != null)
                    {
                        result = faceade.CreateLocationNavigator(configObject, null, "Device");
                    }
                }
            }
            return result;
        }

        ILocationNavigator ISystemTagController.GetLocationNavigator(ICoreObject owner)
        {
            // Returns null in the same case as the tag overload; otherwise it navigates from the
            // owner object itself.
            if (SupportSystemConstantsWithoutTags)
            {
                return null;
            }
            return GetLocationNavigatorForDeviceView(owner);
        }

        /// <summary>
        /// Returns null when the facade finds no config object for the owner.
        /// </summary>
        private static ILocationNavigator GetLocationNavigatorForDeviceView(ICoreObject owner)
        {

            IHwcnBasicsFacade faceade = owner.LoadHwcnBasicsFacadeDlc();

            IConfigBase configObject = faceade.GetConfigObject(owner);

            if (configObject != null)

            {

                return faceade.CreateLocationNavigator(configObject, null, "Device");

            }

            return null;

        }
        public abstract void UpdateSystemTags(ICoreObject coreObject);

        #endregion
    }
}
