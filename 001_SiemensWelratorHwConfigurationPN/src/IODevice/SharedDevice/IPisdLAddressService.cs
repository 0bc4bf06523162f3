namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>The L-address service of the project-integrated shared devices (a DLC of the working context).</summary>
    internal interface IPisdLAddressService
    {
        /// <summary>Resets the fixed address manager of the head module (its registered L-addresses) of a PISD capable IO device.</summary>
        void ResetFixedAddressManager(ICoreObject headModule);
    }
}
