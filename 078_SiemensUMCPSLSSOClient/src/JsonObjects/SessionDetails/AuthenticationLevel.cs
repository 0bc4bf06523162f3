namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
  /// <summary>
  /// Describes the authentication level in UMC. Weak, Standard and Strong authentication levels.
  /// </summary>
  internal enum AuthenticationLevel
  { 
    /// <summary>
    /// Standard authentication level.
    /// </summary>
    Standard,

    /// <summary>
    /// Strong authentication level.
    /// </summary>
    Strong,

    /// <summary>
    /// Weak authentication level.
    /// </summary>
    Weak,
  }
}
