/*
 * Disposable cache that reads a typed online attribute by filter and attribute, with a flag to use
 * a cached value when possible, and reports whether a value is cached.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
    internal interface IOnlineServiceCacheBase : IDisposable
    {
        T GetOnlineAttribute<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute,
            bool getCachedValueIfPossible);
        bool IsValueInCache(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute);
    }
}
