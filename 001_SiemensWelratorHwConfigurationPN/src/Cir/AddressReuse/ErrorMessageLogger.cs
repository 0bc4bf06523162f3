/*
 * Turns detected address and slot reuse into consistency-check messages, logged through the
 * ICheckConsistencyMethodData given to the constructor. Each public method checks its arguments
 * and gets a location navigator for the device item. It picks the error or warning resource key by
 * isWarning and passes the device name, slot and station number as message cells. The address
 * variant also adds the direction text and the address list, compressed into ranges by
 * FormatAddresses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    /// <summary>
    /// Error message logger for address overlapping.
    /// </summary>
    internal class ErrorMessageLogger : IErrorMessageLogger
    {
        #region member variables

        /// <summary>
        /// Each message has an error key and a warning key; the isWarning flag of the log methods
        /// chooses between them.
        /// </summary>
        private const string s_CIR_Reused_IoAddress_Error = "CC_ERROR_CIR_REUSED_IOADDRESS";
        private const string s_CIR_Reused_Slot_Error = "CC_ERROR_CIR_REUSED_SLOT_IN_DEVICE";
        private const string s_CIR_Reused_IoAddress_Warning = "CC_WARN_CIR_REUSED_IOADDRESS";
        private const string s_CIR_Reused_Slot_Warning = "CC_WARN_CIR_REUSED_SLOT_IN_DEVICE";
        /// <summary>
        /// Written between the first and last value of a run of consecutive addresses.
        /// </summary>
        private const string s_Dots = "..";

        private readonly ICheckConsistencyMethodData m_CheckConsistencyMethodData;

        #endregion

        #region constructor

        public ErrorMessageLogger(ICheckConsistencyMethodData checkConsistencyMethodData)
        {
            // All logging goes through this object, so a null is rejected at construction rather
            // than at the first log call.
            m_CheckConsistencyMethodData = checkConsistencyMethodData ?? throw new ArgumentNullException(nameof(checkConsistencyMethodData));
        }

        #endregion

        #region methods

        /// <summary>
        /// Logs an address reuse error.
        /// </summary>
        public void LogAddressReuseError(IConfigBase deviceItem, ModuleId newId, IList<int> addressList, bool isInput, bool isWarning)
        {
            if (deviceItem == null)
            {
                throw new ArgumentNullException(nameof(deviceItem));
            }

            if (newId == null)
            {
                throw new ArgumentNullException(nameof(newId));
            }

            if (addressList == null)
            {
                throw new ArgumentNullException(nameof(addressList));
            }

            var locationNavigator = deviceItem.GetLocationNavigator("Device", null, string.Empty, null);
            m_CheckConsistencyMethodData.Log(
                deviceItem,
                "PnFunctionsCirFeedback", // Message Title
                (isWarning ? s_CIR_Reused_IoAddress_Warning : s_CIR_Reused_IoAddress_Error),  // Message key from .resx
                new MessageCellParameters(locationNavigator,
                    deviceItem.GetName(),
                    newId.Slot.ToString(CultureInfo.InvariantCulture),
                    newId.StationNumber.ToString(CultureInfo.InvariantCulture),
                    isInput ? "input/diagnostics" : "output",
                    FormatAddresses(addressList)),
                string.Empty);
        }

        /// <summary>
        /// Logs a slot reuse error.
        /// </summary>
        public void LogSlotReuseError(IConfigBase deviceItem, ModuleId newId, bool isWarning)
        {
            if (deviceItem == null)
            {
                throw new ArgumentNullException(nameof(deviceItem));
            }

            if (newId == null)
            {
                throw new ArgumentNullException(nameof(newId));
            }

            var locationNavigator = deviceItem.GetLocationNavigator("Device", null, string.Empty, null);
            m_CheckConsistencyMethodData.Log(
                deviceItem,
                "PnFunctionsCirFeedback", // Message Title
                (isWarning ? s_CIR_Reused_Slot_Warning : s_CIR_Reused_Slot_Error),
                new MessageCellParameters(
                    locationNavigator,
                    deviceItem.GetName(),
                    newId.Slot.ToString(CultureInfo.InvariantCulture),
                    newId.StationNumber.ToString(CultureInfo.InvariantCulture)),
                string.Empty);
        }

        /// <summary>
        /// Worker method for formatting addresses, e.g. 1,3,5,7..10
        /// </summary>
        private string FormatAddresses(IList<int> addressList)
        {
            // Null and empty lists give an empty string, so the address cell of the message stays
            // blank.
            if (addressList == null || addressList.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.Append(addressList[0]);

            // Holds the last value of the open run of consecutive addresses; a negative value
            // means no run is open, so a run is only written when its last value is non-negative.
            int dotNumber = -100;
            for (int i = 1; i < addressList.Count; i++)
            {
                // Example: 1,3,5,6,7,8,10 gives 1,3,5..8,10, because 6, 7 and 8 only move
                // dotNumber, and at 10 the run is closed with ..8 before ,10 is written. The list
                // is used in the order given, so unsorted or repeated values are listed as they
                // come.
                if (addressList[i] == addressList[i - 1] + 1)
                {
                    dotNumber = addressList[i];
                    continue;
                }

                if (dotNumber >= 0)
                {
                    sb.Append(s_Dots);
                    sb.Append(dotNumber);
                    dotNumber = -100;
                }

                sb.Append(",");
                sb.Append(addressList[i]);
            }

            // Closes a run that reaches the end of the list, e.g. 4,5,6 gives 4..6.
            if (dotNumber >= 0)
            {
                sb.Append(s_Dots);
                sb.Append(dotNumber);
            }

            return sb.ToString();
        }

        #endregion
    }
}
