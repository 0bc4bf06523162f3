namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>The ColumnChangedEventArgs.</summary>
[Serializable]
public class ColumnChangedEventArgs {
  /// <summary>
  /// Not derived from EventArgs, unlike the other event data here; both fields are fixed at
  /// construction.
  /// </summary>
  private Column column;
  private Reasons reason;

  /// <summary>Get event args.</summary>
  public Column Column => column;

  /// <summary>Specifies the reason which changed in the column</summary>
  /// <remarks>customization from client code will do nothing, but fire the event.</remarks>
  public Reasons Reason => reason;

  /// <summary>The reason which changed in the column</summary>
  public enum Reasons { None, Lock, ColumnGroup, Visibility, Width, Move, ReadOnly }

  /// <summary>Construct new instance of columnchangedeventargs</summary>
  /// <param name="column">The column which is changed.</param>
  /// <param name="reason">The reason for the change.</param>
  public ColumnChangedEventArgs(Column column, Reasons reason) {
    this.column = column;
    this.reason = reason;
  }
}
