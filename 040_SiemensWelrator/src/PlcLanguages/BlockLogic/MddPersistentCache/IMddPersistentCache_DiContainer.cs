/*
 * Exposes the internal persistent cache as a single property for a dependency container to supply.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface IMddPersistentCache_DiContainer
{
    IMddPersistentCacheInternal MddPersistentCache { get; }
}
