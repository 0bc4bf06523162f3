using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
  /// <summary>
  /// This implementation is really simple because there is not much to do within a row header
  /// cell but counting lines.
  /// </summary>
  public class HmiObjectRowHeaderCell
  {
    private HmiObjectViewData viewData;
    private object            rowIdent;

    #region Construction/Destruction
    /// <summary>
    /// Creates a row header cell
    /// </summary>
    /// <param name="viewData">owner view data object</param>
    /// <param name="rowIdent">row identifier</param>
    public HmiObjectRowHeaderCell(HmiObjectViewData viewData, object rowIdent)
    {
      // The view data and row identifier are stored as given; null is accepted.
      this.viewData = viewData;
      this.rowIdent = rowIdent;
    }
    #endregion

    /// <summary>
    /// Index text of the row header
    /// </summary>
    public virtual string Index
    {
      get 
      {
        // The base class shows no index; subclasses override this to number rows.
        return string.Empty;
      }
    }

    /// <summary>
    /// Handy access
    /// </summary>
    public HmiObjectViewData ViewData
    {
      get 
      {
        return this.viewData; 
      }
    }

    /// <summary>
    /// Handy access
    /// </summary>
    public object RowIdent
    {
      get 
      {
        return this.rowIdent; 
      }
    }
  }
}
