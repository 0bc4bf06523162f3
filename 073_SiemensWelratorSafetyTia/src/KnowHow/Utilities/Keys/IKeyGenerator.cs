using System.Collections.Generic;
using System.Security.Cryptography;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
    /// <summary>
    /// Makes the key pairs and certificates that protect the knowledge base, and reads them back from their documents.
    /// </summary>
    internal interface IKeyGenerator
    {
        KeyedHashAlgorithm CreateSigningKey(AsymmetricKey privateKey);

        IEnumerable<IAsymmetricKey> CreateNewPartnerKeyPair();

        IEnumerable<IAsymmetricKey> CreateNewMasterKeyPair();

        ICertificate CreateCertificate(IAsymmetricKey publicPartnerKey, IAsymmetricKey privateMasterKey, string name, string version);

        IAsymmetricKey GetPrivateKeyFromDocument(string xmlSource);

        IAsymmetricKey GetPrivateMasterKeyFromDocument(string xmlSource);

        ICertificate GetCertificateFromDocument(string xmlSource);

        IAsymmetricKey GetPublicMasterKeyFromDocument(string xmlSource);
    }
}
