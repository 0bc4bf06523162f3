namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>The event args for row count change.</summary>
[Serializable]
public class RowCountChangeEventArgs : EventArgs {
  /// <summary>
  /// Set only by the constructor; the row passed may already be out of the grid when the event is
  /// raised for a removal.
  /// </summary>
  private Row row;
  private bool databaseAffected;

  /// <summary>Gets the row that was added or removed.</summary>
  public Row Row => row;

  /// <summary>Gets whether the database was affected during the action of adding or removing the row.</summary>
  public bool DatabaseAffected => databaseAffected;

  /// <summary>Constructs a new instance of RowCountChangeEventArgs.</summary>
  /// <param name="row">The row that was added or removed.</param>
  /// <param name="databaseAffected">Whether the database is affected during the adding or removing of the row.</param>
  public RowCountChangeEventArgs(Row row, bool databaseAffected) {
    this.row = row;
    this.databaseAffected = databaseAffected;
  }
}
