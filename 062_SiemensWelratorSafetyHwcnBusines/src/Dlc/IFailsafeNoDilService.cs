namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
    using System.Collections.Generic;

    /// <summary>
    /// No DIL service relevant operations for DL.
    /// </summary>
    public interface IFailsafeNoDilService
    {
        /// <summary>
        /// Creates the no dil head device from caller.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="synchronizeJobId">The synchronize job identifier.</param>
        /// <returns>Representation of a head module</returns>
        IFailsafeNoDilHeadModule CreateNoDilHeadDeviceFromCaller(IConfigBase caller, int synchronizeJobId);

        /// <summary>
        /// Disposes the internal object model.
        /// </summary>
        /// <param name="headModule">The head module.</param>
        void DisposeObjectModel(IFailsafeNoDilHeadModule headModule);

        /// <summary>
        /// Queries the fail safe modules plugged.
        /// </summary>
        /// <param name="startObjects">The start objects.</param>
        /// <returns> Returns true in case at least one supported F-Module is found in properties analysis else false.</returns>
        bool QueryFailsafeModulesPlugged(IConfigObjectCollection startObjects);

        /// <summary>
        /// Gets the connection target.
        /// </summary>
        /// <param name="device">The caller.</param>
        /// <returns>ICoreObject.</returns>
        ICoreObject GetConnectionTarget(IConfigBase device);

        /// <summary>
        /// Gets the type of the connection.
        /// </summary>
        /// <returns>Type of the connection.</returns>
        string GetConnectionType();

        /// <summary>
        /// Gets the head module for FAA from module device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>IConfigBase Head module for device</returns>
        IConfigBase GetHeadModuleForFaaFromModule(IConfigBase device);

        /// <summary>
        /// Gets the gateway support.
        /// </summary>
        bool GetGatewaySupport();

        /// <summary>
        /// Identifies the devices.
        /// </summary>
        /// <param name="modulestoIdentify">The modulestoIdentify.</param>
        /// <returns>List of failsafe modules behind a fail safe head module.</returns>
        IEnumerable<IFailsafeNoDilModule> IdentifyDevices(List<IFailsafeNoDilModule> modulestoIdentify);

        /// <summary>
        /// Cancels all assignable modules of head module.
        /// </summary>
        bool CancelAllAssignableModulesOfHeadModule();
    }
}
