/*
 * Gets a failsafe B signature cache for a persisted signature descriptor determiner, and offers
 * CleanCache as a separate cleanup call.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache.Factory
{
    internal interface IFailsafeBSignatureCacheFactory
    {
        IFailsafeBSignatureCache GetFailsafeBSignatureCache(IPersistedSignatureDescriptorDeterminer descriptorDeterminer);

        void CleanCache();
    }
}
