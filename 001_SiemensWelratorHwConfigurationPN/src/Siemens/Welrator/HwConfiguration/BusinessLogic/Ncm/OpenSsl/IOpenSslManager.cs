namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.OpenSsl
{
    /// <summary>
    /// The OpenSSL functions of the hardware configuration (certificates, keys, encryption).
    /// </summary>
    public interface IOpenSslManager
    {
    }
}
