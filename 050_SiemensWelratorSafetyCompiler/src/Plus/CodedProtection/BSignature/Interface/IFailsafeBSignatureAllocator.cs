/*
 * Returns an int B-signature value chosen from a descriptor determiner and a
 * FailsafeBSignatureRangeType.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    interface IFailsafeBSignatureAllocator
    {
        int CreateUniqueBSignature(IPersistedSignatureDescriptorDeterminer descriptorDeterminer, FailsafeBSignatureRangeType failsafeBSignatureRangeType);
    }
}
