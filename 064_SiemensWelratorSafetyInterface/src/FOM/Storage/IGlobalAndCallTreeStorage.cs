using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.FOM.Storage
{
  /// <summary>
  /// Interface to store global call and access trees
  /// </summary>
  internal interface IGlobalAndCallTreeStorage
  {
    /// <summary/>
    IBlockContextGroup BlockContextGroup { get; set; }
  }
}
