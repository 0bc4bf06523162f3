/*
 * A per-device-item cache of belongs-to entries and assignment answers, held either per scope
 * ObjectId or without a scope. The scoped lookup also takes an InitializeCompileCacheDelegate,
 * which has the same item-and-scope shape.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal delegate bool InitializeCompileCacheDelegate(ICoreObject deviceItem, ICoreObject scope);
    internal interface ISharedAccessCompileCache
    {
        bool TryGetBelongsTo(ICoreObject deviceItem, out BelongsToCacheEntry belongsTo);
        
        bool TryGetIsAssignedToFromCache(ICoreObject deviceItem, ICoreObject scope, InitializeCompileCacheDelegate callback, out bool isAssignedTo);
        
        bool AddToCache(ICoreObject deviceItem, BelongsToCacheEntry belongsTo, Dictionary<ObjectId, bool> scopeToIsAssigned);
        
        /// <summary>
        /// This overload is for an item whose assignment answer does not depend on a scope.
        /// </summary>
        bool AddToCache(ICoreObject deviceItem, BelongsToCacheEntry belongsTo, bool isAssignedWithoutScope);
        
        bool IsCached(ICoreObject deviceItem);
    }
}
