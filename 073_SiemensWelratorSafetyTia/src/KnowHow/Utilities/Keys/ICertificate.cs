/*
 * Declares a certificate that holds a settable key and can be verified against a given key.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.Xml;

    public interface ICertificate
    {
        IAsymmetricKey Key { get; set; }
        void Verify(IAsymmetricKey verifyKey);
    }
}
