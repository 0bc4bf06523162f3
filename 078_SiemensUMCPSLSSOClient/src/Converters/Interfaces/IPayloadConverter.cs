using Siemens.UMC.PSLSSO.Client.Interfaces;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.Converters.Interfaces
{
  /// <summary>
  /// PayloadConverter Interface
  /// </summary>
  internal interface IPayloadConverter
  {
    /// <summary>
    /// Convert the userSession details to IDesktopSso Session Info
    /// </summary>
    /// <param name="userSessionDetails"></param>
    /// <returns>IDesktopSso Session Info</returns>
    IDesktopSsoSessionInfo Convert(UserSessionDetails userSessionDetails);
  }
}
