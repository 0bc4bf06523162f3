using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for plugging a custom implementation for WPL properties.
    /// </summary>
    [PublicUse]
    public interface IIECPLPropertyContainerProvider
    {
        /// <summary>
        /// Called when properties for a property browser is required.
        /// </summary>
        /// <param name="iecplObject">The block to get the property container for.</param>
        /// <param name="iecplPropertyContainer">The default property container.</param>
        /// <returns>A custom property container.</returns>
        IIecplPropertyContainer GetPropertyContainer(IIECPLObject iecplObject, IIecplPropertyContainer iecplPropertyContainer);
    }
}
