namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>The authentication (protection) algorithms of a security class 2/3 AR, as its ASOM record names them.</summary>
    public enum AuthnXXX
    {
        Hmac_SHA256_128 = 1,
        GMAC_AES_128 = 2,
        CMAC_AES_128 = 3
    }
}
