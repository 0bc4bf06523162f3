/*
 * Keeps the auto-completion window's size and its column names and sizes in memory between
 * sessions. StoreSettings copies them out of an AutoCompletionSessionInfo, and LoadSettings writes
 * them back into an instance the caller passes in. The window width and height start at -1, which
 * marks that nothing has been stored yet. Column names and sizes are kept as two parallel lists
 * filled in the same loop, so index i in each list belongs to the same column. LoadSettings
 * changes nothing until a width above -1 has been stored.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using Automation.UI.Controls;
  using Utils = Automation.UI.Controls.Utils;

  /// <summary>
  /// Implementation of <see cref="IAutoCompletionWindowSettings"/>
  /// </summary>
  internal class AutoCompletionWindowSettings : IAutoCompletionWindowSettings
  {
    private const string c_SettingName = "AutoCompletionDialog";
    private const string c_WidthName = "Width";
    /// <summary>
    /// -1 is the "nothing stored" marker that HasStoredData tests against.
    /// </summary>
    private int m_Width = -1;
    private int m_Height = -1;

    internal int Width
    {
      get
      {
        return this.m_Width;
      }
      private set
      {
        // A zero is ignored, so storing a zero width keeps the previous width, or -1 before any
        // store.
        if (value == 0)
        {
          return;
        }

        this.m_Width = value;
      }
    }

    internal int Height
    {
      get
      {
        return this.m_Height;
      }
      private set
      {
        if (value == 0)
        {
          return;
        }

        this.m_Height = value;
      }
    }

    private bool HasStoredData
    {
      get
      {
        // Only the width is checked, so if every stored width was zero, the stored height and
        // columns are never loaded.
        return this.Width > -1;
      }
    }

    private List<Size> ColumnSizes { get; set; }

    private List<string> ColumnNames { get; set; }

    /// <summary>
    /// Stores the given setting
    /// </summary>
    /// <param name="sessionInfo">Setting to store</param>
    public void StoreSettings(AutoCompletionSessionInfo sessionInfo)
    {
      if (sessionInfo == null)
      {
        throw new ArgumentNullException("sessionInfo");
      }

      this.Width = sessionInfo.AutoCompletionInfo.Width;
      this.Height = sessionInfo.AutoCompletionInfo.Height;

      List<Utils.SessionInfo> sessionInfoColumns = sessionInfo.Columns;
      int columnCount = sessionInfoColumns == null ? 0 : sessionInfoColumns.Count;
      // With no columns, the earlier ColumnSizes and ColumnNames stay, and a later LoadSettings
      // restores those previous columns.
      if (sessionInfoColumns == null || columnCount == 0)
      {
        return;
      }

      List<Size> columnSizes = new List<Size>(sessionInfoColumns.Count);
      List<string> columnNames = new List<string>(sessionInfoColumns.Count);
      foreach (Utils.SessionInfo columnSessionInfo in sessionInfoColumns)
      {
        columnSizes.Add(new Size(columnSessionInfo.Width, columnSessionInfo.Height));
        columnNames.Add(columnSessionInfo.Name);
      }

      this.ColumnSizes = columnSizes;
      this.ColumnNames = columnNames;
    }

    /// <summary>
    /// Loads th data into a new <see cref="AutoCompletionSessionInfo"/>
    /// </summary>
    /// <param name="sessionInfo">Data of the stored setting</param>
    public void LoadSettings(AutoCompletionSessionInfo sessionInfo)
    {
      if (sessionInfo == null)
      {
        throw new ArgumentNullException("sessionInfo");
      }

      if (!this.HasStoredData)
      {
        return;
      }

      // The fresh SessionInfo replaces the caller's AutoCompletionInfo, and a size that is not
      // positive keeps its default. For example, a stored height of -1 leaves Height unset.
      var autoCompleteWindowInfo = new Utils.SessionInfo();
      int width = this.Width;
      int height = this.Height;
      if (width > 0)
      {
        autoCompleteWindowInfo.Width = width;
      }

      if (height > 0)
      {
        autoCompleteWindowInfo.Height = height;
      }

      sessionInfo.AutoCompletionInfo = autoCompleteWindowInfo;

      var columnSizes = this.ColumnSizes;
      var columnNames = this.ColumnNames;
      if (columnSizes == null || columnNames == null)
      {
        return;
      }

      int columnCount = columnSizes.Count;
      if (columnCount == 0)
      {
        return;
      }

      var sessionInfoColumns = new List<Utils.SessionInfo>(columnCount);
      // Names are read by the size count; StoreSettings fills both lists in one loop, so their
      // lengths match.
      for (int i = 0; i < columnCount; i++)
      {
        var size = columnSizes[i];
        var columnSessionInfo = new Utils.SessionInfo(columnNames[i], size.Width, size.Height);
        sessionInfoColumns.Add(columnSessionInfo);
      }

      sessionInfo.Columns = sessionInfoColumns;
    }
  }
}
