using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Provides factory method to create an <see cref="IInstanceDbCreator"/>.
    /// </summary>
    [PublicUse]
    public interface IInstanceDbCreatorFactory
    {
        /// <summary>
        /// Creates an <see cref="IInstanceDbCreator"/> for a given <see cref="IBlock"/>.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>An instance of the instance db creator.</returns>
        IInstanceDbCreator GetForBlock(IBlock block);
    }
}
