/*
 * Turns one device into the display strings and flags of an F-address assignment grid row, all
 * computed once in the constructor. Modules get their failsafe icon, F-base ID and F-addresses
 * from the module; any other device gets placeholders. The F-base ID is shown as dash-separated
 * hex unless the module reports the 1990 flag, in which case a localized text replaces it.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.UI.Resources;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
    internal class AssignFAddressItem : IAssignFAddressItem
    {
        /// <summary>
        /// True for any device that is not a module and for failsafe-capable modules; false for
        /// modules that are not failsafe-capable. It is fixed once the constructor returns.
        /// </summary>
        public bool CheckboxesSetAllowed { get; }
        public string FailsafeIcon { get; set; }
        public string DeviceName { get; set; }
        public string RackName { get; set; }
        public string Slot { get; set; }
        public string Type { get; set; }
        public string OrderNumber { get; set; }
        public string FBaseId { get; set; }
        public string FSourceAddress { get; set; }
        public string FDestinationAddress { get; set; }

        /// <summary>
        /// The constructor leaves these online and identification fields null; they get values only
        /// when a caller assigns them.
        /// </summary>
        public string ModuleOnlineStateIcon { get; set; }
        public string ModuleOnlineStateText { get; set; }
        public string ModuleOnlineStateTooltip { get; set; }

        public string ModuleIdentificationText { get; set; }

        public string ModuleIdentificationTooltip { get; set; }

        public IFailsafeNoDilDevice FailsafeNoDilDevice { get; }

        public AssignFAddressItem(IFailsafeNoDilDevice device)
        {
            FailsafeNoDilDevice = device;
            // The localized text is looked up for every item, even when the device does not use
            // it.
            m_FBaseID1990String = new MultiLanguageString("BaseId1990", typeof(Resources.Resources)).ToString();
            CheckboxesSetAllowed = false;
            if (device is IFailsafeNoDilModule iNoDilF)
            {
                if (iNoDilF.IsFailsafeCapableModule)
                {
                    FailsafeIcon = "1";
                    CheckboxesSetAllowed = true;
                }
                else
                {
                    FailsafeIcon = "0";
                }
                FBaseId = iNoDilF.IsFailsafeBaseIdCapableModule ? FBaseIdDisplayed(iNoDilF) : "---";
                // A zero or negative address is shown as "---" rather than as a number.
                FSourceAddress = iNoDilF.FailsafeSourceAddress > 0 ? iNoDilF.FailsafeSourceAddress.ToString() : "---";
                FDestinationAddress = iNoDilF.FailsafeDestinationAddress > 0 ? iNoDilF.FailsafeDestinationAddress.ToString() : "---";
            }
            else
            {
                FailsafeIcon = "0";
                FBaseId = "---";
                FSourceAddress = "---";
                FDestinationAddress = "---";
                // Devices that are not modules, such as head modules, get placeholders but still
                // allow their checkboxes to be set.
                CheckboxesSetAllowed = true;
            }
            DeviceName = device.DeviceName.ToString();
            RackName = device.RackNumber.ToString();
            Slot = device.SlotNumber.ToString();
            Type = device.DeviceType;
            OrderNumber = device.DeviceMLFB;
        }

        /// <summary>
        /// Calculates the display of a BaseId, in the right hand place order.
        /// </summary>
        /// <param name="module">The module to process</param>
        /// <returns>Displayable BaseId string.</returns>
        private string FBaseIdDisplayed(IFailsafeNoDilModule module)
        {
            // "X16" pads to 16 hex digits, so 0x1A2B becomes "0000000000001a2b" and then
            // "0000-0000-0000-1a2b".
            string fBaseIdDisplayed = module.FailsafeBaseId.ToString("X16").ToLower();
            //insert the dashes between the groups of four digits
            fBaseIdDisplayed = fBaseIdDisplayed.Substring(0, 4) + "-" + fBaseIdDisplayed.Substring(4, 4) + "-" + fBaseIdDisplayed.Substring(8, 4) + "-" + fBaseIdDisplayed.Substring(12, 4);

            // The 1990 flag takes precedence over the formatted value.
            return module.IsFailsafeBaseId1990 ? m_FBaseID1990String : fBaseIdDisplayed;
        }

        private string m_FBaseID1990String;
    }
}
