using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
  /// <summary>
  /// GSDML Version represenation
  /// </summary>
  internal class GsdmlVersion
  {
    private const string s_HighestRequiredSchemaVersion = "V2.31";
    private readonly string m_GsdmlVersion;

    public GsdmlVersion(string version)
    {
      if (version == null)
      {
        throw new ArgumentNullException(nameof(version));
      }
      if (string.IsNullOrEmpty(version))
      {
        throw new ArgumentException("version must not be empty");
      }
      // IsMatch is not anchored, so any string containing a pattern such as V2.3 is accepted.
      Regex regex = new Regex("V\\d+\\.\\d+", RegexOptions.IgnoreCase, RegexTimeoutValues.SimplePattern);
      if (!regex.IsMatch(version))
      {
        throw new ArgumentException("Invalid GSDML version");
      }
      m_GsdmlVersion = version;
    }
    /// <summary>
    /// Check if version is support based on used GSDML version
    /// </summary>
    /// <param name="version">required version</param>
    /// <returns>true if version suported, else if not.</returns>
    public bool IsVersionSupported(string version)
    {
      if (version == null)
      {
        throw new ArgumentNullException(nameof(version));
      }
      if (string.IsNullOrEmpty(version))
      {
        throw new ArgumentException("version must not be empty");
      }
      // The comparison is ordinal, character by character and not numeric; a version of equal or
      // greater ordinal order counts as supported.
      if (String.CompareOrdinal(m_GsdmlVersion, version) >= 0)
      {
        return true;
      }
      return false;
    }
    /// <summary>
    /// Returns the highest required schema version. The highest version is 2.31 so if the GSDML version is higher than 2.31 
    /// this function returns always 2.31 else the version itself.
    /// </summary>
    /// <returns></returns>
    public string GetRequiredSchemaVersion()
    {
      var retVal = m_GsdmlVersion;
      // Ordinal comparison caps the result at V2.31 for any version sorting at or after it.
      if (string.CompareOrdinal(m_GsdmlVersion, s_HighestRequiredSchemaVersion) >= 0)
      {
        retVal = s_HighestRequiredSchemaVersion;
      }
      return retVal;
    }

    public override string ToString()
    {
      return m_GsdmlVersion;
    }
  }
}
