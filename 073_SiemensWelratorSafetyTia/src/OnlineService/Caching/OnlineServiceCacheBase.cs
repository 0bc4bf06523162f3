/*
 * Caches device values in a dictionary of dictionaries, keyed first by an attributes filter and
 * then by attribute. GetOnlineAttribute reads through the cache when the subclass reports caching
 * as active, and straight from the current connection or service otherwise. Values can also be
 * pushed in from outside through the two Set methods. In this class that is the only way the
 * overall signature gets a value, because the device read throws for it. Cached program infos are
 * handed out as deep copies, so callers never share the stored instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
    internal abstract class OnlineServiceCacheBase : IOnlineServiceCacheModifier
    {
        protected abstract void OnDispose(bool disposing);
        protected abstract bool IsCachingActive();

        /// <summary>
        /// Read from the service on every use, so the cache always talks to whichever connection
        /// the service currently holds.
        /// </summary>
        private IFailsafeConnection FailsafeConnection => FailsafeOnlineService.FailsafeConnection;

        protected bool Disposed { get; set; }
        protected IDictionary<AttributesFilter, IDictionary<OnlineServiceCacheAttributes, Object>> CachedValuesList { get; private set; }
        protected IFailsafeOnlineService FailsafeOnlineService { get; }

        protected OnlineServiceCacheBase(IFailsafeOnlineService failsafeOnlineService)
        {
            FailsafeOnlineService = failsafeOnlineService ?? throw new ArgumentNullException(nameof(failsafeOnlineService));
            CachedValuesList = new Dictionary<AttributesFilter, IDictionary<OnlineServiceCacheAttributes, Object>>();
        }

        public void Dispose()
        {
            OnDispose(true);
        }

        /// <summary>
        /// With caching active, useCachIfPossible true returns the stored value, reading and
        /// storing it first if it is missing. False always rereads from the device and overwrites
        /// the entry. With caching off, the device is read on each call and nothing is stored.
        /// </summary>
        public T GetOnlineAttribute<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute, bool useCachIfPossible)
        {
            if (IsCachingActive())
            {
                return useCachIfPossible ? GetValueFromCache<T>(attributesFilter, attribute) : GetValueFromDeviceAndWriteToCache<T>(attributesFilter, attribute);
            }

            return (T) GetOnlineAttributFromDevice(attributesFilter, attribute);
        }

        /// <summary>
        /// Checks only the dictionary, whether or not caching is active.
        /// </summary>
        public bool IsValueInCache(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute)
        {
            return IsAttributeInCache(attributesFilter, attribute);
        }

        private T GetValueFromDeviceAndWriteToCache<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute)
        {
            // The cast to T happens before storing, so a value of the wrong type throws and is not
            // cached. Returning through GetValueFromCache applies the program-info copy.
            var valueFromDevice = (T) GetOnlineAttributFromDevice(attributesFilter, attribute);
            AddAttributesFilterToCachedValueListIfNotExists(attributesFilter);
            AddAttributeAndValueToAttributeFilterOfCachedValueListOrReplaceIfExists(attributesFilter, attribute, valueFromDevice);
            return GetValueFromCache<T>(attributesFilter, attribute);
        }

        private T GetValueFromCache<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute)
        {
            // A null device result, such as a program info that could not be read, is stored like
            // any other value and later returned as null without a copy.
            if (!IsAttributeInCache(attributesFilter, attribute)) SetCachedAttribute(attributesFilter, attribute);
            var value = CachedValuesList[attributesFilter][attribute];
            IFailsafeProgramInfo programInfo;
            return MustBeCachedProgramInfoReturnedAsCopy(value, out programInfo) ? (T) (object) GetDeepCopyOfFailsafeProgramInfo(programInfo) : (T) value;
        }

        private void SetCachedAttribute(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute)
        {
            AddAttributesFilterToCachedValueListIfNotExists(attributesFilter);

            // The early return keeps Dictionary.Add below from throwing on an attribute that is
            // already stored.
            if (CachedValuesList[attributesFilter].ContainsKey(attribute)) return;

            var valueFromDevice = GetOnlineAttributFromDevice(attributesFilter, attribute);
            AddAttributeAndValueToAttributeFilterOfCachedValueList(attributesFilter, attribute, valueFromDevice);
        }

        private bool IsAttributeInCache(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute)
        {
            return CachedValuesList.ContainsKey(attributesFilter) && CachedValuesList[attributesFilter].ContainsKey(attribute);
        }

        private object GetOnlineAttributFromDevice(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute)
        {
            // FCC config, blocks and program info come from the connection; the two block
            // attributes differ only in the flag for CPU-created blocks. The two classic DBs are
            // fetched by fixed block name. Password, PLC presence and password data come from the
            // service, with false passed as the argument.
            switch (attribute)
            {
                case OnlineServiceCacheAttributes.FccConfig:
                    return FailsafeConnection.GetFccConfig();
                case OnlineServiceCacheAttributes.AllBlocksWithOutCpuCreatedBlocks:
                    return FailsafeConnection.GetBlocks(attributesFilter, false);
                case OnlineServiceCacheAttributes.AllBlocksWithCpuCreatedBlocks:
                    return FailsafeConnection.GetBlocks(attributesFilter, true);
                case OnlineServiceCacheAttributes.OverallSignature:
                    // The signature cannot be read here; it must be placed with
                    // SetOnlineAttributeIfNotExist or SetOnlineAttributeAndReplaceIfExists, or any
                    // read that misses the cache throws.
                    throw new InvalidOperationException("This value has to be filled from outside by IOnlineServiceCacheModifier");
                case OnlineServiceCacheAttributes.FailsafeProgramInfo:
                    IFailsafeProgramInfo fProgInfo;
                    if (FailsafeConnection.TryGetFailsafeProgramInfo(out fProgInfo))
                    {
                        return fProgInfo;
                    }
                    else
                    {
                        return null;
                    }
                case OnlineServiceCacheAttributes.ClassicFSystemInfoDb:
                    return FailsafeConnection.GetFOnlineBlock<IFOnlineGlobDb, Blocks.FOnlineGlobDb>("F_GLOB");
                case OnlineServiceCacheAttributes.ClassicFSystemEngineDb:
                    return FailsafeConnection.GetFOnlineBlock<IFOnlineEngineDb, Blocks.FOnlineEngineDb>("F_FENGDB");
                case OnlineServiceCacheAttributes.OnlinePassword:
                    return FailsafeOnlineService.GetOnlineFPasswordUtilities().GetFProgramPasswordFromDevice(false);
                case OnlineServiceCacheAttributes.HasActiveSupportedFPlc:
                    return FailsafeOnlineService.HasActiveSupportedFPlc(false);
                case OnlineServiceCacheAttributes.OnlinePasswordData:
                    return FailsafeOnlineService.GetOnlinePasswordData(false);
                default:
                    throw new ArgumentOutOfRangeException(string.Format("The attribute: {0} is not known.", attribute));
            }
        }

        /// <summary>
        /// Any cached value that is an IFailsafeProgramInfo gets copied; null and values of other
        /// types are returned as stored.
        /// </summary>
        private bool MustBeCachedProgramInfoReturnedAsCopy<T>(T cacheValue, out IFailsafeProgramInfo programInfo)
        {
            programInfo = cacheValue as IFailsafeProgramInfo;
            return programInfo != null;
        }

        private static IFailsafeProgramInfo GetDeepCopyOfFailsafeProgramInfo(IFailsafeProgramInfo objectToCopy)
        {
            // The copy is a round trip: the info is serialized to a stream in the V14 serializable
            // form, together with its ConsistentUploadEnabled flag, and then read back into a new
            // object.
            var converter = new ProgramInfoConverter(
                () => new FailsafeProgramInfoSerializableV14(),
                new OnlinePersistanceSerializer<FailsafeProgramInfoSerializableV14>());

            var streamFromCachedObject = converter.ConvertBlObjectToStream(objectToCopy, objectToCopy.ConsistentUploadEnabled);
            return converter.ConvertStreamToBlObject(streamFromCachedObject);
        }

        private void AddAttributesFilterToCachedValueListIfNotExists(AttributesFilter attributesFilter)
        {
            if (!CachedValuesList.ContainsKey(attributesFilter))
            {
                CachedValuesList.Add(attributesFilter, new Dictionary<OnlineServiceCacheAttributes, object>());
            }
        }

        private void AddAttributeAndValueToAttributeFilterOfCachedValueListOrReplaceIfExists(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute,
            Object valueFromDevice)
        {
            if (CachedValuesList[attributesFilter].ContainsKey(attribute))
            {
                CachedValuesList[attributesFilter][attribute] = valueFromDevice;
            }
            else
            {
                AddAttributeAndValueToAttributeFilterOfCachedValueList(attributesFilter, attribute, valueFromDevice);
            }
        }

        private void AddAttributeAndValueToAttributeFilterOfCachedValueListIfNotExists(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute,
            Object valueFromDevice)
        {
            if (!CachedValuesList[attributesFilter].ContainsKey(attribute))
            {
                AddAttributeAndValueToAttributeFilterOfCachedValueList(attributesFilter, attribute, valueFromDevice);
            }
        }

        private void AddAttributeAndValueToAttributeFilterOfCachedValueList(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute,
            Object valueFromDevice)
        {
            CachedValuesList[attributesFilter].Add(attribute, valueFromDevice);
        }

        /// <summary>
        /// Only fills a missing entry and keeps an existing value; does nothing when caching is
        /// off.
        /// </summary>
        public void SetOnlineAttributeIfNotExist<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute, T deviceValue)
        {
            if (IsCachingActive())
            {
                AddAttributesFilterToCachedValueListIfNotExists(attributesFilter);
                AddAttributeAndValueToAttributeFilterOfCachedValueListIfNotExists(attributesFilter, attribute, deviceValue);
            }
        }

        /// <summary>
        /// Adds or overwrites the entry, and is likewise a no-op when caching is off.
        /// </summary>
        public void SetOnlineAttributeAndReplaceIfExists<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute, T deviceValue)
        {
            if (!IsCachingActive()) return;

            AddAttributesFilterToCachedValueListIfNotExists(attributesFilter);
            AddAttributeAndValueToAttributeFilterOfCachedValueListOrReplaceIfExists(attributesFilter, attribute, deviceValue);
        }
    }
}
