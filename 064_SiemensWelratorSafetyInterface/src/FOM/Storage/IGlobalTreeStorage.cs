using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Interface.FOM.Storage
{
  /// <summary>
  /// Interface to store global trees
  /// </summary>
  internal interface IGlobalTreeStorage
  {
    /// <summary/>
    IStorage<IGlobalAndCallTreeStorage> GlobalAndCallTreeStorage { get; }
  }
}
