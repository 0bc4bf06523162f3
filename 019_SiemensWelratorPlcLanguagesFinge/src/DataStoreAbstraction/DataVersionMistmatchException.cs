using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Siemens.Welrator.PlcLanguages.FingerprintService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This version exception indicates a mismatch in the stored data-store version and the version expected. 
  /// </summary>
  [Serializable]
  public sealed class DataVersionMistmatchException : Exceptions.FingerprintException
  {
    #region Constructor

    /// <summary>
    /// The standard constructor handing out an exception instance with the given message.
    /// </summary>
    /// <param name="versionGiven">The version given in the data_base data_stream.</param>
    /// <param name="versionExpected">The version expected by this service.</param>
    internal DataVersionMistmatchException(Version versionGiven, Version versionExpected)
    {
      // Both versions are required here, yet Message still guards against null because the
      // serialization constructor may leave them unset.
      if (null == versionGiven)
      {
        throw new ArgumentNullException("versionGiven", "The parameter must not be NULL!");
      }

      if (null == versionExpected)
      {
        throw new ArgumentNullException("versionExpected", "The parameter must not be NULL!");
      }

      VersionExpected = versionExpected;
      VersionGiven = versionGiven;
    }

    #endregion

    #region Public Properties

    public override string Message
    {
      get
      {
        return
          "The version " + (VersionGiven?.ToString() ?? "???") +
            " does not match the expected version " + (VersionExpected?.ToString() ?? "???") + "!";
      }
    }

    public Version VersionGiven { get; }

    public Version VersionExpected { get; }

    #endregion

    #region Protected Constructor

    /// <summary>
    /// This constructor is required for <see cref="ISerializable"/>.
    /// </summary>
    /// <param name="info">The serialization data.</param>
    /// <param name="context">The serialization context.</param>
    [SuppressMessage(
      "Microsoft.Usage", 
      "CA2240", 
      Justification = ".NET 3.5 Compatible and regular copy pattern for all ISerializable implementations within this solution.")]
    internal DataVersionMistmatchException(
        SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Empty or null strings leave the property null. GetString throws if the entry is missing,
      // so data must come from GetObjectData below.
      string versionInformationText = info.GetString("VersionExpected");
      if (!string.IsNullOrEmpty(versionInformationText))
      {
        VersionExpected = Version.Parse(versionInformationText);
      }

      versionInformationText = info.GetString("VersionGiven");
      if (!string.IsNullOrEmpty(versionInformationText))
      {
        VersionGiven = Version.Parse(versionInformationText);
      }
    }

    #endregion

    #region Public Methods

    /// <inheritdoc />
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    [SuppressMessage(
      "Microsoft.Usage", 
      "CA2240", 
      Justification = ".NET 3.5 Compatible and regular copy pattern for all ISerializable implementations within this solution.")]
    public override void GetObjectData(
      SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      // Both versions must be non-null here, or ToString throws NullReferenceException.
      info.AddValue("VersionExpected", VersionExpected.ToString());
      info.AddValue("VersionGiven", VersionGiven.ToString());

      // The base data is added after the custom values, and the custom names must not clash with
      // names the base adds.
      base.GetObjectData(info, context);
    }

    #endregion
  }
}
