namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;

    using System;

    /// <summary>
    /// Utility controlle base
    /// </summary>
    internal interface IUtilityController : INoDilControllerBase, IDisposable
    {
        /// <summary>
        /// Represents the F-utilities of a NoDil head module.
        /// </summary>
        IFUtilizer Utilizer { get; }

        /// <summary>
        /// Gets the cpu.
        /// </summary>
        /// <param name="device">The Header</param>
        /// <returns>Cpu object</returns>
        IConfigBase GetCpu(IConfigBase device);
    }
}
