using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// IntellisenseSupportFactory.
    /// </summary>
    [PublicUse]
    public interface IIntellisenseSupportFactory
    {
        /// <summary>
        /// Creates the intellisense support for a block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The intellisense support.</returns>
        IIntellisenseSupport CreateIntellisenseSupportForBlock(ICoreObject block);

        /// <summary>
        /// Creates the intellisense support for a controller target.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>The intellisense support.</returns>
        IIntellisenseSupport CreateIntellisenseSupportForControllerTarget(ICoreObject controllerTarget);
    }
}
