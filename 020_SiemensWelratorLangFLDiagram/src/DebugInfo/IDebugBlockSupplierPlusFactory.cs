using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// Contract for DI supplier for code block.
  /// </summary>
  internal interface IDebugBlockSupplierPlusFactory
  {
    /// <summary>
    /// Builds a supplier on top of the given runtime debugging services.
    /// </summary>
    IDebugBlockSupplier CreateDebugBlockSupplier(PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime.IDebuggingServices debuggingServices);
  }
}
