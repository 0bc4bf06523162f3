namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// A generated key pair; the private key as PEM text.
    /// </summary>
    public interface ICryptographicKey
    {
        byte[] PrivateKey { get; }
    }
}
