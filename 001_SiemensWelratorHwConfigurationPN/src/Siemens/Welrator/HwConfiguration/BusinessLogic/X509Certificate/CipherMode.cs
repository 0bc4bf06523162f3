namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// How a key or certificate file is encrypted.
    /// </summary>
    public enum CipherMode
    {
        NoEncryption,
        AES_256_GCM
    }
}
