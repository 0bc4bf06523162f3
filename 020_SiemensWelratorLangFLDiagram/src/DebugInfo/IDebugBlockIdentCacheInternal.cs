using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// DI IdentCache to be used by <see cref="IDebugStatusRecalculator"/>.
  /// <paramref name="IDebugInformationConvert.ApplyIdentChangesToDebugInformation(System.Collections.Generic.IList{Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo}, string)"/>
  /// </summary>
  internal interface IDebugBlockIdentCacheInternal : IDebugBlockIdentCache
  {
    /// <summary>
    /// Returns false when the cookie is not registered.
    /// </summary>
    bool Unregister(IDebugBlockIdentCacheCookie cookie);
  }
}
