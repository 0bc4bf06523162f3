/*
 * Extends the basic data provider for functional elements with uint operation, negation and
 * position values, usage and global reference positions, identity values, and optional
 * per-signature-type compensation values.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFEFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        uint OpType { get; }
        uint NegationValue { get; }
        uint PositionID { get; }
        uint GetFirstUsagePosition();
        uint GetGlobalReferencePosition();
        IFSignatureValue GetIdentityValue();
        IFSignatureValue GetSystemIdentityValue();
        /// <summary>
        /// HasCompensationValue lets a caller test a signature type before asking
        /// GetCompensationValue for the same type.
        /// </summary>
        bool HasCompensationValue(FSignatureType signatureType);
        IFSignatureValue GetCompensationValue(FSignatureType signatureType);
    }
}
