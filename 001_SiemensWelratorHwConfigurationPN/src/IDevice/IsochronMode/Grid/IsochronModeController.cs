using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode.Grid
{
    /// <summary>
    /// The isochronous mode of one virtual submodule of an I-device, as its details show it: a check box that reads and
    /// switches the submodule's isochronous mode.
    /// </summary>
    internal class IsochronModeController
    {
        private readonly IConfigBase m_VirtualSubmodule;

        public IsochronModeController(IConfigBase virtualSubmodule)
        {
            m_VirtualSubmodule = virtualSubmodule;
            PropertyAdapter = new ThinPropertyAdapter(this, virtualSubmodule?.CoreObject)
            {
                PropertyName = IsochronModeUtility.Constants.IsochronMode,
                PropertyType = typeof(bool),
                GetHandler = GetIsochronMode,
                SetHandler = SetIsochronMode
            };
        }

        /// <summary>The adapter of the check box.</summary>
        public IPropertyAdapter PropertyAdapter { get; }

        private object GetIsochronMode(PropertyAdapterBase info)
        {
            return IsochronModeUtility.IsVirtualSubmoduleIsochronModeEnabled(m_VirtualSubmodule as IConfigObject);
        }

        private void SetIsochronMode(PropertyAdapterBase info, object value)
        {
            if (value is bool enabled && enabled)
            {
                IsochronModeUtility.EnableVirtualSubmoduleIsochronMode(m_VirtualSubmodule as IConfigObject);
            }
            else
            {
                IsochronModeUtility.DisableVirtualSubmoduleIsochronMode(m_VirtualSubmodule as IConfigObject);
            }
            info?.Refresh();
        }
    }
}
