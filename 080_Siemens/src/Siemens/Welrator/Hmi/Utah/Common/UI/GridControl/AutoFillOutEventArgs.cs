/*
 * Event data holding one AreaDescription, set by the constructor and read-only afterwards, for the
 * area an auto-fill step processed.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

using DataBinding;

[Serializable]
public class AutoFillOutEventArgs : EventArgs {
  private AreaDescription autoFillOutArea;

  /// <summary>Gets the area processed by auto fill.</summary>
  public AreaDescription AutoFillOutArea => autoFillOutArea;

  public AutoFillOutEventArgs(AreaDescription autoFillOutArea) =>
    this.autoFillOutArea = autoFillOutArea;
}
