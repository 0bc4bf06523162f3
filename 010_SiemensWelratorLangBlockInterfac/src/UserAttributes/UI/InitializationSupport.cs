/*
 * Sets up the grid of the udas editor: the row header is turned on and the body is shown as a
 * plain list.
 */
using System;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI
{
  /// <summary>
  /// Initialization support class for the udas editor.
  /// </summary>
  internal sealed class InitializationSupport : IInitializationSupport
  {
    void IInitializationSupport.SetLayout(Grid grid)
    {
      // A null grid throws at once, before any layout property is touched.
      if (grid == null)
      {
        throw new ArgumentNullException("grid");
      }

      grid.RowHeader.RowHeaderVisible = true;

      grid.Body.GridViewMode = ViewMode.List;
    }
  }
}
