/*
 * Clears two flag bits in a CP module's DeviceItemFeatures attribute, named in the code as secure
 * communication (2) and factory reset (8192), and leaves every other bit as it was. One overload
 * reads the attribute, defaulting to 0, and passes it to the other, which clears the bits and
 * writes the result back.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    /// <summary>
    /// <see cref="IProxyCpDeviceItemFeaturesRepairer"/> implementation
    /// </summary>
    internal class ProxyCpDeviceItemFeaturesRepairer : IProxyCpDeviceItemFeaturesRepairer
    {
        void IProxyCpDeviceItemFeaturesRepairer.DisableSecurityFeatures(ICoreObject cpModule)
        {
            if (cpModule == null)
            {
                throw new ArgumentNullException("cpModule");
            }

            long deviceItemFeatureValue;
            // When the attribute cannot be read, 0 is used, so nothing is cleared but 0 is still
            // written back.
            CoreAttributeAccess.GetAttribute<long>(cpModule, "DeviceItemFeatures", typeof(IDeviceItemData).FullName, out deviceItemFeatureValue, 0L, false);
            ((IProxyCpDeviceItemFeaturesRepairer)this).DisableSecurityFeatures(cpModule, deviceItemFeatureValue);
        }

        void IProxyCpDeviceItemFeaturesRepairer.DisableSecurityFeatures(ICoreObject cpModule, long deviceItemFeature)
        {
            const long DeviceItemFeatureSecureCommunciation = 2L;
            const long DeviceItemFeatureFactoryReset = 8192L;

            // XOR is applied only when the bit is set, so it always clears and never sets. For
            // example 8194 becomes 8192 and then 0, and 10 becomes 8.
            if (IsDeviceItemFeatureEnabled(deviceItemFeature, DeviceItemFeatureSecureCommunciation))
            {
                deviceItemFeature = deviceItemFeature ^ DeviceItemFeatureSecureCommunciation;
            }

            if (IsDeviceItemFeatureEnabled(deviceItemFeature, DeviceItemFeatureFactoryReset))
            {
                deviceItemFeature = deviceItemFeature ^ DeviceItemFeatureFactoryReset;
            }

            // The attribute is written even when no bit changed.
            CoreAttributeAccess.SetAttribute(cpModule, "DeviceItemFeatures", typeof(IDeviceItemData).FullName, deviceItemFeature);
        }

        private bool IsDeviceItemFeatureEnabled(long cpData, long deviceItemFeature)
        {
            // True only when every bit of the mask is set in the value.
            return (cpData & deviceItemFeature) == deviceItemFeature;
        }
    }
}
