/*
 * Wraps an ArrayList of devices in a serializable struct; the list is held by reference, so copies
 * share it.
 */
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    [UtahSerializable]
    public struct LastDisplayDevices
    {
        public const string LAST_SCANNED_DEVICES = "LAST_SCANNED_DEVICES";

        public LastDisplayDevices(ArrayList devicesList)
        {
            this.DevicesList = devicesList;
        }

        /// <summary>
        /// Untyped ArrayList, so elements come back as object and readers must cast them.
        /// </summary>
        public ArrayList DevicesList { get; set; }
    }
}
