using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Extensions
{
  /// <summary>Holds extension methods for <see cref="T:System.Version" />.</summary>
  internal static class VersionExtensions
  {
    /// <summary>
    /// Converts from version to <see langword="ulong" /> version value.
    /// </summary>
    /// <param name="version">Input version.</param>
    /// <param name="checkVersion">Flags if the version will be checked before the convertion.</param>
    /// <returns>The <see langword="ulong" /> version value.</returns>
    public static ulong ToULong(this Version version, bool checkVersion = false)
    {
      if (checkVersion)
        VersionExtensions.CheckVersionAndThrow(version);
      return (ulong) version.Major << 48 | (ulong) version.Minor << 32 | (ulong) Math.Max(version.Build, 0) << 16 | (ulong) Math.Max(version.Revision, 0);
    }

    /// <summary>Converts from <see langword="ulong" /> version value to <see cref="T:System.Version" />.</summary>
    /// <param name="ulongVersion">Input <see langword="ulong" /> version value.</param>
    /// <param name="checkVersion">
    /// Flags if the converted version will be checked before returning from
    /// the function.
    /// </param>
    /// <returns><see cref="T:System.Version" /> containing the <see langword="ulong" /> version value.</returns>
    public static Version ToVersion(this ulong ulongVersion, bool checkVersion = false)
    {
      // Each 16-bit field is masked out again, so any ulong gives parts from 0 to 65535.
      Version version = new Version((int) (ulongVersion >> 48 & (ulong) ushort.MaxValue), (int) (ulongVersion >> 32 & (ulong) ushort.MaxValue), (int) (ulongVersion >> 16 & (ulong) ushort.MaxValue), (int) (ulongVersion & (ulong) ushort.MaxValue));
      if (checkVersion)
        return VersionExtensions.CheckVersionAndThrow(version);
      return version;
    }

    /// <summary>Serializes the version.</summary>
    /// <param name="versionToSerialize">The version to serialize.</param>
    /// <param name="checkVersion">Flags if the version will be checked before the serialization process.</param>
    /// <returns>Serialized representation with minimal byte consumption.</returns>
    /// <exception cref="T:System.ArgumentNullException">If <paramref name="versionToSerialize" /> is null.</exception>
    /// <exception cref="T:System.ArgumentOutOfRangeException">
    /// Any of the <paramref name="versionToSerialize" />'s subcomponentes are invalid.
    /// </exception>
    public static byte[] Serialize(this Version versionToSerialize, bool checkVersion = true)
    {
      if (checkVersion)
        VersionExtensions.CheckVersionAndThrow(versionToSerialize);
      return new byte[8]
      {
        (byte) ((int) byte.MaxValue & versionToSerialize.Major),
        (byte) ((int) byte.MaxValue & versionToSerialize.Major >> 8),
        (byte) ((int) byte.MaxValue & versionToSerialize.Minor),
        (byte) ((int) byte.MaxValue & versionToSerialize.Minor >> 8),
        (byte) ((int) byte.MaxValue & versionToSerialize.Build),
        (byte) ((int) byte.MaxValue & versionToSerialize.Build >> 8),
        (byte) ((int) byte.MaxValue & versionToSerialize.Revision),
        (byte) ((int) byte.MaxValue & versionToSerialize.Revision >> 8)
      };
    }

    /// <summary>Restores the version from serialized data.</summary>
    /// <param name="versionToDeSerialize">The serialized version data.</param>
    /// <param name="versionStartOffset">The version start offset.</param>
    /// <param name="checkVersionLimits">
    /// if set to <c>true</c> [check version limits].
    /// </param>
    public static Version DeSerialize(this byte[] versionToDeSerialize, int versionStartOffset = 0, bool checkVersionLimits = true)
    {
      // The offset grows by 8 as it reads, and the array must hold at least 8 bytes from the start
      // offset, or an index error follows.
      Version version = new Version((int) versionToDeSerialize[versionStartOffset++] | (int) versionToDeSerialize[versionStartOffset++] << 8, (int) versionToDeSerialize[versionStartOffset++] | (int) versionToDeSerialize[versionStartOffset++] << 8, (int) versionToDeSerialize[versionStartOffset++] | (int) versionToDeSerialize[versionStartOffset++] << 8, (int) versionToDeSerialize[versionStartOffset++] | (int) versionToDeSerialize[versionStartOffset++] << 8);
      if (!checkVersionLimits)
        return version;
      return VersionExtensions.CheckVersionAndThrow(version);
    }

    /// <summary>
    /// Shortcut function to allow to check if the <paramref name="version" />'s subcomponents are in valid range to be serialized.
    /// </summary>
    /// <param name="version">The version to check.</param>
    /// <exception cref="T:System.ArgumentNullException">If <paramref name="version" /> is null.</exception>
    /// <exception cref="T:System.ArgumentOutOfRangeException">
    /// If any of the <paramref name="version" />'s subcomponentes are out of range to be serialized.
    /// </exception>
    public static Version CheckVersionAndThrow(this Version version)
    {
      if (version == (Version) null)
        throw new ArgumentNullException(nameof (version), "The parameter must not be NULL!");
      if (version.Major < 0)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is lower than the minimum value!", (object) "Major"));
      if (version.Minor < 0)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is lower than the minimum value!", (object) "Minor"));
      if (version.Build < 0)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is lower than the minimum value!", (object) "Build"));
      if (version.Revision < 0)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is lower than the minimum value!", (object) "Revision"));
      // All parts may go up to 65535.
      if (version.Major > (int) ushort.MaxValue)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is above the maximum allowed value!", (object) "Major"));
      if (version.Minor > (int) ushort.MaxValue)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is above the maximum allowed value!", (object) "Minor"));
      if (version.Build > (int) ushort.MaxValue)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is above the maximum allowed value!", (object) "Build"));
      if (version.Revision > (int) ushort.MaxValue)
        throw new ArgumentOutOfRangeException(nameof (version), string.Format("The value of {0} is above the maximum allowed value!", (object) "Revision"));
      return version;
    }

    /// <summary>Converts a <see cref="T:System.Version" /> into its most minimal <see langword="string" /></summary>
    /// <param name="versionToProcess">The version to process.</param>
    /// <returns>The minimal string representation of a <see cref="T:System.Version" /> instance.</returns>
    /// <exception cref="T:System.ArgumentNullException">If <paramref name="versionToProcess" /> is null.</exception>
    public static string ToMinimalLengthStringOrNull(this Version versionToProcess)
    {
      if (versionToProcess == (Version) null)
        throw new ArgumentNullException(nameof (versionToProcess), "The parameter must not be NULL!");
      if (versionToProcess.Revision > 0)
        return versionToProcess.ToString(4);
      // A Version made without a build or revision reports them as -1, so only positive
      // values ask ToString for those fields.
      if (versionToProcess.Build > 0)
        return versionToProcess.ToString(3);
      if (versionToProcess.Minor != 0)
        return versionToProcess.ToString(2);
      if (versionToProcess.Major != 0)
        return versionToProcess.ToString(1);
      return (string) null;
    }
  }
}
