/*
 * Tracks the IsESObjectOnly flag with a dirty marker. The constructor starts clean, and the setter
 * marks dirty only when the value changes. Update clears the marker and returns true without doing
 * any other work.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class DeviceItemFeatureRole : IDeviceItemFeatureRole
    {
        private bool m_IsESObjectOnly;

        public bool IsESObjectOnly
        {
            get => m_IsESObjectOnly;
            set
            {
                if (m_IsESObjectOnly != value)
                {
                    m_IsESObjectOnly = value;
                    Dirty = true;
                }
            }
        }

        public bool Dirty { get; private set; }

        public DeviceItemFeatureRole(bool isEsObjectOnly)
        {
            m_IsESObjectOnly = isEsObjectOnly;
            Dirty = false;
        }

        public bool Update()
        {
            Dirty = false;

            return true;
        }
    }
}
