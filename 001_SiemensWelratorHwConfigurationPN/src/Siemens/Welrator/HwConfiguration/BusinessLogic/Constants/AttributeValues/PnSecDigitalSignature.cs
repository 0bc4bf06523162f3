namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Sec Digital Signature attribute.</summary>
    public enum PnSecDigitalSignature
    {
        ECDSA_P256_SHA_256 = 0,
        ECDSA_P256_SHA_512 = 1,
        ECDSA_P521_SHA_256 = 2,
        ECDSA_P521_SHA_512 = 3
    }
}
