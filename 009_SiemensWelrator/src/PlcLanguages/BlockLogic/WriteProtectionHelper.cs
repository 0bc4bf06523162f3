using System.Text;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.AttributeSecurity;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Where a block keeps its write protection: the flag, the password's hash, salt and initialization vector and
    /// the encrypted data are expando attributes of the block (the set of <see cref="IExpandoInformationData"/>),
    /// under the names the block's export writes them with.
    /// </summary>
    internal static class WriteProtectionHelper
    {
        private const string WriteProtectionAttribute = "WriteProtection";
        private const string WriteProtectionPasswordAttribute = "WriteProtectionPassword";
        private const string WriteProtectionDataAttribute = "WriteProtectionData";

        public static readonly string WriteProtectionAttributeFqName = typeof(IExpandoInformationData).FullName + "." + WriteProtectionAttribute;
        public static readonly string WriteProtectionPasswordAttributeFqName = typeof(IExpandoInformationData).FullName + "." + WriteProtectionPasswordAttribute;
        public static readonly string WriteProtectionDataAttributeFqName = typeof(IExpandoInformationData).FullName + "." + WriteProtectionDataAttribute;

        /// <summary>The attributes the attribute security protects, reads and writes for the write protection.</summary>
        public static readonly SecuredAttributeDefinition WriteProtectionSecuredAttributeDefinition = new SecuredAttributeDefinition
        {
            ProtectedAttributeSetType = typeof(IExpandoInformationData),
            ProtectedAttribute = WriteProtectionAttribute,
            IVAttributeSetType = typeof(IExpandoInformationData),
            IVAttribute = "WriteProtectionIV",
            SaltAttributeSetType = typeof(IExpandoInformationData),
            SaltAttribute = "WriteProtectionSalt",
            PasswordHashAttributeSetType = typeof(IExpandoInformationData),
            PasswordHashAttribute = WriteProtectionPasswordAttribute,
            PasswordRefAttributeSetType = typeof(IExpandoInformationData),
            PasswordRefAttribute = "WriteProtectionPasswordRef",
            EncryptedDataAttributeSetType = typeof(IExpandoInformationData),
            EncryptedDataAttribute = WriteProtectionDataAttribute,
        };

        /// <summary>The bytes of a text, as the attribute security encrypts them.</summary>
        public static byte[] GetBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
