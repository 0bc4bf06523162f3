using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters
{
  /// <summary>
  /// The core object behind a target or block of the domain model: every adapter that stands for one is
  /// <see cref="ICoreObjectConvertible"/>.
  /// </summary>
  internal static class CoreObjectConvertibleExtensions
  {
    internal static ICoreObject ToCoreObject(this ISwControllerTarget target)
    {
      return ((ICoreObjectConvertible)target).ToCoreObject();
    }

    internal static ICoreObject ToCoreObject(this ISoftwareBlock block)
    {
      return ((ICoreObjectConvertible)block).ToCoreObject();
    }
  }
}
