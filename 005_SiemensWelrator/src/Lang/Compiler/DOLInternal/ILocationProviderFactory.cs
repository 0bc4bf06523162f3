using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Compiler.DOLInternal
{
    /// <summary>
    /// Provides access to ILocationProvider instances depending on the language of
    /// the block passed to the factory.
    /// </summary>
    public interface ILocationProviderFactory
    {
        /// <summary>
        /// Gets the appropriate location provider for the specified block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The appropriate location provider implementation or null of the language is unknown.</returns>
        ILocationProvider GetLocationProvider(ICodeBlock block);
    }
}
