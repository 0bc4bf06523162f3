namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// The subject or issuer name of an X.509 certificate.
    /// </summary>
    public interface IX509Name
    {
        string CommonName { get; }
    }
}
