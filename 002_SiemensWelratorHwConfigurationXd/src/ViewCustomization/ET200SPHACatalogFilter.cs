/*
 * Hides failsafe modules in the catalog of an ET200SP HA device based on its head module. Init
 * takes the single device in scope, then reads the head's firmware version (default "0.0") and the
 * flag named Is_ET200SP_HA_SmartPlus. IsVisibleTreeNode hides any entry whose type contains a
 * failsafe submodule when the head's minor firmware digit is below 2 or the head is flagged
 * SmartPlus. All other entries stay visible.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization
{
    [Identification("ET200SPHA.DeviceEditor.View", "Dev.ET200SPHAPCatalogFilter")]
    internal class ET200SPHACatalogFilter : ICatalogFilterStrategy, IDisposable, IForceLevelVisibilityStrategy
    {
        public void Dispose()
        {
            // Clears the ReapplyFilter subscribers.
            ReapplyFilter = null;
        }

        public void Init(Automation.Basics.IWorkingContext workingContext, string viewType, IConfigBase scope)
        {
            // Subscribers are notified before the head module values are re-read.
            this.ReapplyFilter?.Invoke(this, EventArgs.Empty);

            IConfigObjectCollection ioDevices = ((IConfigObject)scope).LinkAccess.GetObjectCollection((int)HWObjectData.Elements);
            IConfigBase selectedIOD = null;
            // Only a scope with exactly one element is used. Otherwise the firmware stays at its
            // current value, "0.0" on a fresh instance, so failsafe entries are hidden.
            if (ioDevices != null && ((System.Collections.ICollection)ioDevices).Count == 1)
            {
                selectedIOD = ((IBaseConfigObjectCollection)ioDevices)[0];
            }
            if(selectedIOD == null)
            {
                return;
            }

            IConfigBase ioDeviceHead = (IConfigBase)Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetHeadmodule((IConfigObject)((IConfigObject)selectedIOD).ConfigObject);
            if (ioDeviceHead == null)
            {
                return;
            }

                // "0.0" is used when the head has no FwVersion attribute.
                m_ET200SP_HA_FW = ((IConfigObject)ioDeviceHead).AttributeAccess.GetAnyAttribute<string>("FwVersion", new AttributeAccessCode(), "0.0");
                m_IS_SMARTPLUS = ((IConfigObject)ioDeviceHead).AttributeAccess.GetAnyAttribute<bool>("Is_ET200SP_HA_SmartPlus", new AttributeAccessCode());
        }

        public bool IsLevelVisible(ICatalogTreeEntryInfo catalogTreeEntryInfo)
        {
            return true;
        }

        public bool IsVisibleTreeNode(ICatalogTreeEntryInfo catalogTreeEntryInfo)
        {
            if (catalogTreeEntryInfo == null)
                    throw new ArgumentNullException("catalogTreeEntryInfo");

            bool isFailsafe;
            catalogTreeEntryInfo.ConfigObjectType.GetTypeAttributeAsBool("Is_ModuleContainsFailsafeSubmodule", out isFailsafe);

            // Only the single character after the first dot is parsed. For example, "1.2" gives 2,
            // which is not below 2, so failsafe modules stay visible unless SmartPlus is set.
            // "1.1" gives 1, which hides them. A non-digit there makes Convert.ToInt32 throw.
            int index = m_ET200SP_HA_FW.IndexOf(".");
            // Non-failsafe entries are always visible, whatever the firmware.
            if ((Convert.ToInt32(m_ET200SP_HA_FW.Substring(index + 1, 1)) < 2 || m_IS_SMARTPLUS) && (isFailsafe == true))
            {
                return false;
            }

            return true;
        }

        public event EventHandler ReapplyFilter;

        public bool IsLevelVisibilityForced(ICatalogTreeEntryInfo catalogTreeEntryInfo)
        {
            return (catalogTreeEntryInfo.Visibility & FilterFlag) != 0;
        }
    
        /// <summary>
        /// IsLevelVisibilityForced returns true when bit 0x100 is set in an entry's Visibility
        /// flags.
        /// </summary>
        private const uint FilterFlag = 0x100;
        private string m_ET200SP_HA_FW = "0.0";
        private bool m_IS_SMARTPLUS;
    }
}
