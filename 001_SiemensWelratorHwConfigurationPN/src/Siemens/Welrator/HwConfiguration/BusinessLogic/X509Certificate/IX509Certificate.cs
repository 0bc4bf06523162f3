namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// An X.509 certificate the hardware configuration creates or imports.
    /// </summary>
    public interface IX509Certificate
    {
        ICryptographicKey CryptographicKey { get; }

        /// <summary>The certificate, DER encoded.</summary>
        byte[] Certificate { get; }
    }
}
