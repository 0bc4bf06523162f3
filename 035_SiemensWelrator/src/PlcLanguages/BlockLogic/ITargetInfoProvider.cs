using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for all elements which provide target specific information.
    /// </summary>
    [PublicUse]
    public interface ITargetInfoProvider
    {
        /// <summary>
        /// Returns information about the target.
        /// </summary>
        VELVOTROInfo PLC { get; }

        /// <summary>
        /// ControllerTarget of this object
        /// </summary>
        ICoreObject ControllerTarget { get; }

        /// <summary>
        /// Returns the family of the target.
        /// </summary>
        string ControllerTargetFamily { get; }
    }
}
