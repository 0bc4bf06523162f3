/*
 * Adds writes to the cache: one setter keeps a value that already exists for the filter and
 * attribute, and the other replaces it.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
    internal interface IOnlineServiceCacheModifier:IOnlineServiceCacheBase
    {
        void SetOnlineAttributeIfNotExist<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute, T deviceValue);
        void SetOnlineAttributeAndReplaceIfExists<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute, T deviceValue);
    }
}
