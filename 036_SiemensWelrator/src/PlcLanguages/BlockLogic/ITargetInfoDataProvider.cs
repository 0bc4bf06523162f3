using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Families;
using Siemens.Welrator.Lang.PlcTag.DOLExternal;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface, that provides data about the controller target.
    /// </summary>
    public interface ITargetInfoDataProvider
    {
        /// <summary>
        /// Returns the ICoreObject of the controller target 
        /// </summary>
        /// <remarks>
        /// For offline case the controller target will be provided.
        /// </remarks>
        ICoreObject ControllerTarget { get; }

        /// <summary>
        /// Returns true, if the PLC specific hardware configuration can be provided.
        /// </summary>
        /// <param name="hwcnInfo">Out parameter with the hwcn infos.</param>
        bool TryGetPlcHwcnInfo(out PlcHwcnInfo hwcnInfo);

        /// <summary>
        /// Returns the compatibility PLC version.
        /// </summary>
        /// <returns>Version of the minimum CPU, that the SPL input is compatible with</returns>
        ProjectVersion GetCompatibilityVersion();

        /// <summary>
        /// Returns the minimum supported version of the device.
        /// </summary>
        /// <returns></returns>
        ProjectVersion GetMinimalSupportedVersion();

        /// <summary>
        /// Returns the maximum supported version of the device.
        /// </summary>
        /// <returns></returns>
        ProjectVersion GetMaximalSupportedVersion();
    }
}
