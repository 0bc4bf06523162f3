/*
 * Supplies library-element identifiers for the coded calculation. Functional identifiers are read
 * from precomputed coded data on macros or from the called block's signature supplement. System
 * version identifiers are CRCs of the version GUID text in the system signature group, and lookup
 * by bare version GUID always throws.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal class CodedLibIdentifierAccessor : ILibIdentifierAccessor
    {
        private IFSignatureFactory FSignatureFactory { get; }

        public CodedLibIdentifierAccessor(IFSignatureFactory fSignatureFactory)
        {
            FSignatureFactory = fSignatureFactory ?? throw new ArgumentNullException(nameof(fSignatureFactory));
        }

        public IFSignatureValue GetMacroFunctionalIdentifier(ISourceElement sourceElement)
        {
            if (sourceElement.IsMacro)
            {
                // The cast throws InvalidCastException if a macro element is not an
                // IFCodedSourceElement; the stored functional signature is narrowed to uint with
                // an explicit cast.
                return FSignatureFactory.CreateFSignatureValue((uint)((IFCodedSourceElement)sourceElement).CodedMacro.FunctionalSignature);
            }

            throw new FunctionalSignatureCalculationException($"Tried to get a lib identifier from a non lib element {sourceElement.GateType}");
        }

        public IFSignatureValue GetLibCallFunctionalIdentifier(IIdentDataAccess identDataAccess)
        {
            // The cast throws InvalidCastException for any access that is not a
            // LibCallIdentDataAccess; the supplement's signature is returned as already computed.
            return ((LibCallIdentDataAccess)identDataAccess).CalledBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature;
        }

        public IFSignatureValue GetLibCallFunctionalIdentifier(string versionGuid)
        {
            throw new InvalidOperationException("Coded calculation is not allowed to get a functional signature from the knowledgebase");
        }

        public IFSignatureValue GetMacroSystemVersionIdentifier(ISourceElement sourceElement)
        {
            if (sourceElement.IsMacro)
            {

                // Upper-casing with the invariant culture makes the CRC input independent of
                // letter case and the current culture, matching the normalization for library
                // calls below.
                string value = ((IFCodedSourceElement)sourceElement).CodedMacro.BlockVersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture);
                IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
                crc.CalcFuncSigCRC_NextValue(value);
                return crc.CurrentValue;

            }

            throw new FunctionalSignatureCalculationException($"Tried to get a lib identifier from a non lib element {sourceElement.GateType}");

        }

        public IFSignatureValue GetLibCallSystemVersionIdentifier(IIdentDataAccess identDataAccess)
        {
            IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
            // The access must also implement ILibElementGUIDProvider, or the cast throws
            // InvalidCastException.
            crc.CalcFuncSigCRC_NextValue(((ILibElementGUIDProvider)identDataAccess).GetVersionGuid().ToUpper(CultureInfo.InvariantCulture));
            return crc.CurrentValue;
        }
    }
}
