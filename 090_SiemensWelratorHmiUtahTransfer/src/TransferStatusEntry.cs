/*
 * Mutable record holding a device, a type, a last download time and a compile result.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class TransferStatusEntry
    {
        public IHmiDevice Device;
        public Type OriginalDeviceType;
        /// <summary>
        /// Stays at DateTime.MinValue until a download time is assigned.
        /// </summary>
        public DateTime DateLastDownload = DateTime.MinValue;
        public bool CompileSucceeded;
    }
}
