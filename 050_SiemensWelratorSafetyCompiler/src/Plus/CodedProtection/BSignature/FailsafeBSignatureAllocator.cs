/*
 * Produces a B-signature value for failsafe code through a chain of three lookups. The cache
 * factory returns the cache for the given descriptor determiner. That cache picks a random
 * template for the requested range type, and the template then yields a random value.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal class FailsafeBSignatureAllocator : IFailsafeBSignatureAllocator
    {
        public FailsafeBSignatureAllocator(IFailsafeBSignatureCacheFactory failsafeBSignatureCacheFactory)
        {
            // A null factory is rejected at construction so CreateUniqueBSignature can use it
            // without a check.
            if (failsafeBSignatureCacheFactory == null)
                throw new ArgumentNullException("failsafeBSignatureCacheFactory");
            FailsafeBSignatureCacheFactory = failsafeBSignatureCacheFactory;
        }

        private IFailsafeBSignatureCacheFactory FailsafeBSignatureCacheFactory { get; }

        public int CreateUniqueBSignature(IPersistedSignatureDescriptorDeterminer descriptorDeterminer,
            FailsafeBSignatureRangeType failsafeBSignatureRangeType)
        {
            // Only the determiner is checked; the range type goes unchanged to the cache.
            if (descriptorDeterminer == null)
                throw new ArgumentNullException("descriptorDeterminer");
            return
                FailsafeBSignatureCacheFactory.GetFailsafeBSignatureCache(descriptorDeterminer)
                    .GetRandomTemplate(failsafeBSignatureRangeType)
                    .GetRandomValue();
        }
    }
}
