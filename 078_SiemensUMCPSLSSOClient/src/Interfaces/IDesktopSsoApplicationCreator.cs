using System.Security.AccessControl;
using System.Security.Principal;

namespace Siemens.UMC.PSLSSO.Client.Interfaces
{
  /// <summary>
  /// IDesktopSsoApplication creator.
  /// </summary>
  public interface IDesktopSsoApplicationCreator
  {
    /// <summary>
    /// Creates a new IDesktopSsoApplication instance.
    /// </summary>
    IDesktopSsoApplication Create();
  }
}
