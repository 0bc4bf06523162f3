/*
 * Extends the public persistent cache contract with a read of the signed description held for one
 * controller target.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface IMddPersistentCacheInternal : IMddPersistentCache
{
    ISignedMdd TryReadPropertiesForTarget(ICoreObject controllerTarget);
}
