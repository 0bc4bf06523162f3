namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>The event args for column count change.</summary>
[Serializable]
public class ColumnCountChangeEventArgs : EventArgs {
  /// <summary>
  /// Both fields are set only by the constructor, so a handler sees the values of the moment the
  /// event was raised.
  /// </summary>
  private Column column;
  private bool databaseAffected;

  /// <summary>Gets the column that was added or removed.</summary>
  public Column Column => column;

  /// <summary>Gets whether the database was affected during the action of adding or removing the column.</summary>
  public bool DatabaseAffected => databaseAffected;

  /// <summary>Constructs a new instance of ColumnCountChangeEventArgs.</summary>
  /// <param name="column">The column that was added or removed.</param>
  /// <param name="databaseAffected">Whether the database is affected during the adding or removing of the column.</param>
  public ColumnCountChangeEventArgs(Column column, bool databaseAffected) {
    this.column = column;
    this.databaseAffected = databaseAffected;
  }
}
