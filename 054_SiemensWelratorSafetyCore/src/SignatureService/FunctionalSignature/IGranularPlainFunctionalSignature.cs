/*
 * Calculates functional signatures at system level and per block, and can calculate and persist
 * them in one call. Both block signature methods default to version V4. One returns a block data
 * set; the other returns a map from block to signature type to uint.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    interface IGranularPlainFunctionalSignature
    {
        IFunctionalSignatures CalculateSystemSignatures();

        bool CalculateFunctionalSignaturesAndPersist();

        IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(FunctionalSignatureVersion functionalSignatureVersion = FunctionalSignatureVersion.V4);
        IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>> GetInternalBlockSignatures(FunctionalSignatureVersion functionalSignatureVersion = FunctionalSignatureVersion.V4);
    }
}
