using System;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
  /// <summary>
  /// Stable storage information, which can be stored for later reference at e.g. error messages.
  /// </summary>
  internal interface IDlcStorageInfo : IDisposable
  {

    /// <summary>
    /// True, if a service object could be created.
    /// </summary>
    bool IsInstance { get; }

    /// <summary>
    /// The ServiceID of the stored service.
    /// </summary>
    string ServiceId { get; }

    /// <summary>
    /// Present means:
    ///  IsInstance == True or IsInstance == False AND PresentAllowed == True
    /// </summary>
    bool IsPresent { get; }

  }
}
