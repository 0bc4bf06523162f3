using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
    /// <summary>
    /// Strategy for handling no-PROFINET state.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice.IOperatingModeChangeStrategy" />
    internal class NoPnStrategy : IOperatingModeChangeStrategy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoPnStrategy"/> class.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <exception cref="ArgumentNullException"><paramref name="interfaceSubmodule"/> is <see cref="null" />.</exception>
        public NoPnStrategy(IInterfaceSubmoduleWrapper interfaceSubmodule)
        {
            // Fails at construction so a missing submodule never reaches HandleChange.
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        #region IOperatingModeChangeStrategy Members

        /// <summary>
        /// Handles the change.
        /// </summary>
        public void HandleChange()
        {
            // Both deletes tolerate an interface without connectors: the controller delete skips
            // when none is found, and the device delete loops over an empty set.
            m_InterfaceSubmodule.DeleteIoControllerConnectors();
            m_InterfaceSubmodule.DeleteIoDeviceConnectors();
        }

        #endregion

        #region Fields

        private IInterfaceSubmoduleWrapper m_InterfaceSubmodule;
        #endregion
    }
}
