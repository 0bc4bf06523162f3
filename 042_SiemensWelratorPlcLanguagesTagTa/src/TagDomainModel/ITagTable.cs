using Siemens.Welrator.PlcLanguages.Fingerprints;

// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.TagDomainModel
{
  /// <summary>
  /// Public interface of fingerprints of tag tables.
  /// </summary>
  public interface ITagTable
  {
    /// <summary>
    /// The fingerprint container of the tag table.
    /// </summary>
    /// <returns>an isntace of <see cref="IFingerprintContainer" /> </returns>
    IFingerprintContainer FingerprintContainer { get; }
  }
}
