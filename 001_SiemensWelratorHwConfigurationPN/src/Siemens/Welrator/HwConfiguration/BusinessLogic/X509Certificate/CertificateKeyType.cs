namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    public enum CertificateKeyType
    {
        DeviceOwnCertificate,
        AcceptedPartnerCertificate,
        PrivateKey,
        CertificateKeyType_ApplicationKey,
        CertificateKeyType_AppAndSockGuardKey,
        CertificateKeyType_EmsServerKey,
        CertificateKeyType_SocketGuardKey,
        CertificateKeyType_None,
        MachineCertificate,
        TrustedCertificate,
        Default,
        NotSet,
        Pfx
    }
}
