using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion
{
    /// <summary>
    /// Responsible to convert the attributes of an IO-Device that integrates a decentralized peripheral.
    /// </summary>
    internal class IODeviceAttributeConverter : IIODeviceAttributeConverter
    {
        private readonly ICoreObject m_Parent;
        private readonly ISysRedSynchronizationHelper m_SyncHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="IODeviceAttributeConverter"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="sysRedSynchronizationHelper">The synchronization helper.</param>
        public IODeviceAttributeConverter(ICoreObject parent, ISysRedSynchronizationHelper sysRedSynchronizationHelper)
        {
            m_Parent = parent ?? throw new ArgumentNullException(nameof(parent));
            m_SyncHelper = sysRedSynchronizationHelper ??
                           throw new ArgumentNullException(nameof(sysRedSynchronizationHelper));
        }

        public void ConvertAttributes()
        {
            var ioDevices = m_Parent.GetIODevices();

            if (ioDevices.Count == 0)
            {
                return;
            }

            // The first connector stands in for all of them: if it has no connections, the rest
            // are left alone.
            var template = ioDevices[0];
            if (m_SyncHelper.GetConnectionCount(template) == 0)
            {
                // We do not need to convert attributes of other connectors
                // The attributes will be copied by the synchronization mechanism
                return;
            }

            foreach (var ioDevice in ioDevices)
            {
                // Only connectors without a master system are reset; assigned ones keep their
                // attributes.
                if (ioDevice.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem) == null)
                {
                    m_SyncHelper.ResetAttributes(ioDevice);
                }
            }
        }
    }
}
