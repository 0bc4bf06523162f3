using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// Used as map key in MapDebugInfosMC7 / DebugInfosMC7 mechanisms
  /// </summary>
  internal interface IDebugInformationCollectionKeyProvider
  {
    /// <summary>
    /// UId and Type together make up the map key, so equal UIds of different types do not collide.
    /// </summary>
    int UId { get; }
    Type Type { get; }
  }
}
