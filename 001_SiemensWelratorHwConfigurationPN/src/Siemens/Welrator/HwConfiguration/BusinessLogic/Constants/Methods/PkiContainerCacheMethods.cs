namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Names of the generic methods of a PLC's PKI container cache (its certificates and keys).</summary>
    public static class PkiContainerCacheMethods
    {
        public const string GenericMethodGetPkiItemList = "GenericMethodGetPkiItemList";

        public const string GenericMethodDeleteItem = "GenericMethodDeleteItem";

        public const string GenericMethodLinkItem = "GenericMethodLinkItem";

        public const string GenericMethodExportItem = "GenericMethodExportItem";

        public const string GenericMethodEnableGlobalSecurity = "GenericMethodEnableGlobalSecurity";

        /// <summary>The kinds of certificates and keys the PKI container cache lists.</summary>
        public enum CertificateKeyType
        {
            NotSet,
            Default,
            DeviceOwnCertificate,
            AcceptedPartnerCertificate,
            TrustedCertificate,
            MachineCertificate,
            PrivateKey,
            Pfx,
            CertificateKeyType_None,
            CertificateKeyType_ApplicationKey,
            CertificateKeyType_AppAndSockGuardKey,
            CertificateKeyType_EmsServerKey,
            CertificateKeyType_SocketGuardKey
        }
    }
}
