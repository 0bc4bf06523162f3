/*
 * Maps each of the three FunctionalSignatureType values to its matching FSignatureType for the
 * signature-service interface.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    class FunctionalSignatureTypeMapper
    {
        public static FSignatureType MapSignatureType(FunctionalSignatureType fSignatureType)
        {
            switch (fSignatureType)
            {
                case FunctionalSignatureType.Element:
                    return FSignatureType.ElementSignature;
                case FunctionalSignatureType.Identifier:
                    return FSignatureType.IdentifierSignature;
                case FunctionalSignatureType.BlockType:
                    return FSignatureType.BlockTypeSignature;
                // Any other value, including an undefined cast integer, throws
                // ArgumentOutOfRangeException naming the parameter.
                default:
                    throw new ArgumentOutOfRangeException("fSignatureType");
            }
        }
    }
}
