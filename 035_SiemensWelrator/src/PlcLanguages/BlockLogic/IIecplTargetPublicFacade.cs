using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface containing methods to handle targets.
    /// </summary>
    [PublicUse]
    public interface IIecplTargetPublicFacade
    {
        /// <summary>
        /// Get ITargetInfoContainer for CoreObject
        /// </summary>
        /// <param name="coreObject">The core object</param>
        /// <returns>The ITargetInfoContainer for the CoreObject</returns>
        ITargetInfoContainer GetTargetInfo(ICoreObject coreObject);

        /// <summary>
        /// Determines whether the block as ICoreObject object has a classic PLC as parent.
        /// </summary>
        /// <param name="block">The block as ICoreObject</param>
        /// <returns>True if parent socket is a {PLCInterface}PLCSocket</returns>
        bool IsClassicPLC(ICoreObject block);

        /// <summary>
        /// Determines whether the block as ICoreObject object has a Plus PLC as parent.
        /// </summary>
        /// <param name="block">The block as ICoreObject</param>
        /// <returns>True if parent socket is a {PLCInterface}OMPDevSocket and derived classes</returns>
        bool IsPlusPLC(ICoreObject block);

        /// <summary>
        /// Generic method returning the controller as a core object.
        /// </summary>
        /// <param name="browsableObject">The browsable object.</param>
        /// <returns>The controller which is associated with this IBrowsable object or null if no controller could be found.</returns>
        ICoreObject GetControllerTarget(IBrowsable browsableObject);
    }
}
