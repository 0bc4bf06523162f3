using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProDiagSv.UI.Notification
{
  /// <summary>
  /// Provides ident manager events
  /// </summary>
  public interface ISupervisionEditorIdentManagerEventingService
  {
    /// <summary>
    /// Activates the ident manager eventing.
    /// </summary>
    /// <param name="coreObject">The core object of the opened block editor.</param>
    void ActivateIdentManagerEventing(ICoreObject coreObject);

    /// <summary>
    /// Deactivates the ident manager eventing.
    /// </summary>
    void DeactivateIdentManagerEventing();
  }
}
