using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// This internal interface is expected to leverage mocking in tests and provide a single point of responsibility for creating <see cref="ISwControllerTarget"/> instances.
  /// </summary>
  internal interface ISwControllerTargetFactory : IBrowsableConverter
  {
    /// <summary>
    /// Creates a specialized <see cref="ISwControllerTarget"/> instance based on <paramref name="targetCoreObj"/>.
    /// </summary>
    /// <param name="targetCoreObj"></param>
    /// <returns></returns>
    ISwControllerTarget CreateTarget(ICoreObject targetCoreObj);

    /// <summary>
    /// try to create a specialized <see cref="ISwControllerTarget"/> instance based on <paramref name="targetCoreObj"/> and to true.
    /// If not possible, target will be set to null and return false.
    /// </summary>
    bool TryCreateOnlineTarget(ICoreObject targetCoreObj, out ISwControllerTarget target);
  }
}
