using System;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
  /// <summary>
  ///   the implementation of <see cref="IVersionInfoProvider" />
  /// </summary>
  internal class VersionInfoProviderImpl : IVersionInfoProvider
  {
    #region Implementation of IVersionInfoProvider

    /// <summary>
    /// The version and changeset are stored as given; this class normalizes nothing.
    /// </summary>
    Version IVersionInfoProvider.Version => m_Version;

    ulong IVersionInfoProvider.Changeset => m_ChangesetNo;

    #endregion Implementation of IVersionInfoProvider

    /// <summary>
    ///   constructor for the <see cref="VersionInfoProviderImpl" />
    /// </summary>
    /// <param name="version"> Required: an normalized instance of <see cref="Version" /> </param>
    /// <param name="changesetNo"> Required: a norrmalized revision number </param>
    public VersionInfoProviderImpl(Version version, ulong changesetNo)
    {
      // Neither value is checked, so a null version is passed straight through to callers.
      m_Version = version;
      m_ChangesetNo = changesetNo;
    }

    private readonly Version m_Version;
    private readonly ulong m_ChangesetNo;
  }
}
