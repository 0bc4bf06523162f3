/*
 * Derives an address-based identification for a simple access by feeding its operand type, its
 * range and its absolute offset into one CRC. The CRC uses the order-invariant algorithm from the
 * injected signature factory, and each input is first multiplied by its own fixed constant.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class AddressIdentificationCalculator : IAddressIdentificationCalculator
    {
        private readonly IFSignatureFactory m_FSignatureFactory;

        public AddressIdentificationCalculator(IFSignatureFactory signatureFactory)
        {
            m_FSignatureFactory = signatureFactory ?? throw new ArgumentNullException(nameof(signatureFactory));
        }

        public IFSignatureValue GetAddressIdentification(ISimpleAccessIdentDataAccess simpleAccessIdentDataAccess)
        {
            IFSignatureCrc crc = m_FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            // Convert.ToUInt32 throws OverflowException on a negative value, and the uint product
            // wraps in the default unchecked context instead of failing.
            crc.CalcFuncSigCRC_NextValue(Convert.ToUInt32(simpleAccessIdentDataAccess.OperandType) * 523u);
            crc.CalcFuncSigCRC_NextValue(Convert.ToUInt32(simpleAccessIdentDataAccess.SimpleAccessWrapper.Range) * 331u);
            // Example: an absolute offset of 4 enters the CRC as 52.
            crc.CalcFuncSigCRC_NextValue(simpleAccessIdentDataAccess.AbsOffset * 13u);
            return crc.CurrentValue;
        }
    }
}
