using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Online.Adapters
{
  using Siemens.Automation.ObjectFrame;

  /// <summary>
  /// Marker interface to make it possible to convert every adapter to an underlying object frame object, that should be used for handling requests of every
  /// service internally within the module.
  /// </summary>
  internal interface ICoreObjectConvertible
  {
    /// <summary>
    /// Returns this instance as underlying core object.
    /// </summary>
    /// <returns>An instance of the core object.</returns>
    ICoreObject ToCoreObject();
  }
}
