namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
  using System;


  /// <summary>
  ///  Base class for all Grid data items
  /// </summary>
  public class BaseGridDataItem : ICloneable, IDisposable
  {
    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseGridDataItem"/> class.
    /// </summary>
    public BaseGridDataItem()
    {
    }

    #endregion

    #region Properties

    private object m_RowIdent;
    /// <summary>
    /// Gets or sets the row identifier.
    /// </summary>
    /// <value>
    /// The row identifier.
    /// </value>
    public virtual object RowIdent
    {
      get { return m_RowIdent; }
      set { m_RowIdent = value; }
    }

    /// <summary>
    /// Gets the row header.
    /// </summary>
    public virtual string RowHeader
    {
      // Rows show an empty header unless a derived class overrides this.
      get { return string.Empty; }
    }

    #endregion

    #region Interfaces: ICloneable

    #region Methods

    /// <summary>
    /// Method for cloning this object.
    /// </summary>
    /// <returns>A <see cref="Object"/> containing the cloned object.</returns>
    public object Clone()
    {
      // The copy is shallow: the clone shares the same RowIdent object, and fields added by
      // derived classes are copied by reference too.
      return MemberwiseClone();
    }

    #endregion

    #endregion

    #region Interfaces: IDisposable

    /// <summary>
    /// Releases the row identifier.
    /// </summary>
    /// <param name="disposing">true to dispose of the stuff, false to leave it </param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Only the reference is dropped; the identifier object itself is not disposed, and a
        // repeated call changes nothing.
        m_RowIdent = null;
      }
    }

    /// <summary>
    /// Dispose any derived objects, and ourselves
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Derived classes that add a finalizer rely on this to skip it after an explicit Dispose.
      GC.SuppressFinalize(this);
    }
    #endregion

  }
}
