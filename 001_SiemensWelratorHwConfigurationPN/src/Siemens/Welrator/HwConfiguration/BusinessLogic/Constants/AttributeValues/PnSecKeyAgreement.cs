namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Sec Key Agreement attribute.</summary>
    public enum PnSecKeyAgreement
    {
        ECDH_P256 = 0,
        ECDH_P521 = 1
    }
}
