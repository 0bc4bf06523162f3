/*
 * Holds the argument names for the PKI container cache's generic methods as string constants, each
 * value spelled exactly like its identifier.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Names of the arguments of the PKI container cache's generic methods.</summary>
    public static class PkiContainerCacheArguments
    {
        /// <summary>
        /// Being const, these literals are copied into calling assemblies at compile time; a
        /// changed value reaches them only after they are rebuilt.
        /// </summary>
        public const string PkiItemPrivateKey = "PkiItemPrivateKey";

        public const string PkiItemFromGlobalStore = "PkiItemFromGlobalStore";

        public const string PkiItemIdFilterPropertyAdapter = "PkiItemIdFilterPropertyAdapter";

        public const string PkiItemUsage = "PkiItemUsage";

        public const string CertificateCategory = "CertificateCategory";

        public const string CertificateUsage = "CertificateUsage";

        public const string CurrentCertificateId = "CurrentCertificateId";

        public const string IsSingleCertificate = "IsSingleCertificate";

        public const string RemoveItem = "RemoveItem";

        public const string Enable = "Enable";
    }
}
