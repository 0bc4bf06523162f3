/*
 * Describes the six columns of the monitoring grid and picks a painter for each column. The column
 * list is built on first access and cached, so later calls return the same list. Every caption
 * except the icon column's is looked up by resource id in the resources of the assembly that holds
 * Resources. Name and the three value columns get no painter here; CustomViewDataSupport registers
 * cell description factories under the same column names, so the names in ColumnNames and that map
 * must stay in step.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using CellEditor = Siemens.Automation.UI.Controls.Grid.CellEditor;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// Column supports.
  /// </summary>
  internal class ColumnSupport : IColumnSupport
  {
    #region Resource names
    /// <summary>
    /// These constants are the column keys used by CreatePainter, by the factory map in
    /// CustomViewDataSupport and by IconPropertyAdapter.PropertyName.
    /// </summary>
    public static class ColumnNames
    {
      public const string Icon = "icon";
      public const string Name = "name";
      public const string Type = "type";
      public const string Value = "value";
      public const string ValueIn = "value_in";
      public const string ValueOut = "value_out";
    }
    #endregion

    private IList<BrowsableGridColumnInfo> m_ColumnInfos;

    #region IColumnSupport Members

    public IList<BrowsableGridColumnInfo> ColumnInfos
    {
      get
      {
        if (m_ColumnInfos == null)
        {
          // Caption lookup pairs each column's ResourceId with the short assembly name and the
          // full type name of Resources, which serves as the resource base name.
          string assemblyName = typeof(Resources).Assembly.GetName().Name;
          string resourceName = typeof(Resources).FullName;

          // The list is backed by an array, so it is fixed-size and Add or Remove on it throws
          // NotSupportedException. Value is visible by default while ValueIn and ValueOut start
          // hidden, and CanChangeVisibility is false on every column.
          m_ColumnInfos = new BrowsableGridColumnInfo[]
          {
            new BrowsableGridColumnInfo
            {
              // The icon column has no caption text and a fixed width of 20 that can be neither
              // resized nor optimized, and it is locked.
              Caption = new MultiLanguageString(""), // Icon
              ColumnName = ColumnNames.Icon,
              ColumnWidth = 20,
              CanBeOptimized = false,
              ReadOnly = true,
              CanChangeVisibility = false,
              AllowImmediateDragDrop = true,
              AllowResize = false,
              Lock = true
            },

            new BrowsableGridColumnInfo
            {
              ResourceAssemblyName = assemblyName,
              ResourceName = resourceName,
              ResourceId = "Caption_Name",
              AllowResize = true,
              CanChangeVisibility = false,
              ColumnName = ColumnNames.Name,
              ColumnWidth = 160,
              DisplaysHierarchy = true
            },
            new BrowsableGridColumnInfo 
            {
              ResourceAssemblyName = assemblyName,
              ResourceName = resourceName,
              ResourceId = "Caption_DataType",
              AllowResize = true,
              CanChangeVisibility = false,
              ColumnName = ColumnNames.Type,
              ColumnWidth = 160
            },
            new BrowsableGridColumnInfo 
            {
              ResourceAssemblyName = assemblyName,
              ResourceName = resourceName,
              ResourceId = "Caption_Value",
              AllowResize = true,
              CanChangeVisibility = false,
              ColumnName = ColumnNames.Value,
              DefaultVisibility = true,
            },
            new BrowsableGridColumnInfo 
            {
              ResourceAssemblyName = assemblyName,
              ResourceName = resourceName,
              ResourceId = "Caption_ValueIn",
              AllowResize = true,
              CanChangeVisibility = false,
              ColumnName = ColumnNames.ValueIn,
              DefaultVisibility = false,
            },
            new BrowsableGridColumnInfo 
            {
              ResourceAssemblyName = assemblyName,
              ResourceName = resourceName,
              ResourceId = "Caption_ValueOut",
              AllowResize = true,
              CanChangeVisibility = false,
              ColumnName = ColumnNames.ValueOut,
              DefaultVisibility = false,
            },
          };
        }
        return m_ColumnInfos;
      }
    }

    public IBrowsingSorter DefaultSorter
    {
      get
      {
        // Null means this class gives the grid no default sort order.
        return null;
      }
    }

    public CellPainter CreatePainter(BrowsableGridColumnInfo columnInfo)
    {
      // Icon gets an image painter; Type and any column name not listed fall through to a string
      // painter.
      switch (columnInfo.ColumnName)
      {
          #region Symbol column
        case ColumnNames.Icon:
          return new ImageCellPainter();
          #endregion
        // Name and value cells are left to the cell description factories that
        // CustomViewDataSupport registers.
        case ColumnNames.Name:
          return null; // Special handling in view data
        case ColumnNames.Value:
        case ColumnNames.ValueOut:
        case ColumnNames.ValueIn:
          return null; // Value cell will treat it
          #region string painters
        case ColumnNames.Type:
        default:
          return new StringCellPainter();

          #endregion
      }
    }

    public CellEditor CreateEditor(BrowsableGridColumnInfo columnInfo)
    {
      // No edit supported.
      return null;
    }

    #endregion
  }
}
