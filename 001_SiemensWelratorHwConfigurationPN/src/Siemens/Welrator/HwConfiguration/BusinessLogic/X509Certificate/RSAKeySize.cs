namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// Length of a generated RSA key in bits.
    /// </summary>
    public enum RSAKeySize
    {
        RSA1024 = 1024,
        RSA2048 = 2048
    }
}
