using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.ProgUnit.DLCs_Services.Fingerprint.PublishedInterfaceFingerprint
{
    /// <summary>
    /// The fingerprint of a software unit's published interface: the id under which a unit's fingerprint container
    /// keeps it and the online unit content carries it.
    /// </summary>
    public static class PublishedInterfaceFingerprintDataSource
    {
        static readonly FingerprintId s_Id = new FingerprintId("PublishedInterface");

        public static FingerprintId Id { get { return s_Id; } }
    }
}
