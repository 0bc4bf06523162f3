using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.Interfaces
{
  /// <summary>
  /// Represents a session of a DesktopSsoApplication
  /// </summary>
  public interface IDesktopSsoSessionInfo
  {
    /// <summary>
    /// Rückgabe der Benutzer Vollname
    /// </summary>
    string FullName { get; set; }

    /// <summary>
    /// Rückgabe der Benutzer Id
    /// </summary>
    uint UserId { get; set; }

    /// <summary>
    /// Rückgabe der Benutzer Domain
    /// </summary>
    string DomainId { get; set; }
  }
}
