/*
 * Collects column definitions for an auto-completion list and answers lookups by column name. Each
 * Add records the name in an ordered list and stores a column built from type, name and width in a
 * dictionary keyed by the same name. The interface methods read from these two stores. Because the
 * class implements IEnumerable and has an Add method, C# collection initializers can fill it with
 * { type, name, width } triples.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  internal class AutoCompletionDisplayInfo : IAutoCompletionDisplayInfo, IEnumerable
  {
    /// <summary>
    /// Keeps the names in Add order, which GetVirtualDisplayColumnNames returns, while
    /// GetEnumerator walks the dictionary instead.
    /// </summary>
    private readonly IList<string> m_Columns;
    private readonly IDictionary<string, AutoCompleteSolutionColumn> m_ColumnInfo;

    public AutoCompletionDisplayInfo()
    {
      m_Columns = new PEList<string>();
      m_ColumnInfo = new PEDictionary<string, AutoCompleteSolutionColumn>();
    }

    public void Add(AutoCompleteSolutionColumnType type, string name, int width)
    {
      m_Columns.Add(name);
      m_ColumnInfo.Add(name, CreateColumn(type, name, width));
    }

    #region IAutoCompletionDisplayInfo Members

    StringCollection IAutoCompletionDisplayInfo.GetVirtualDisplayColumnNames()
    {
      var virtualNames = new StringCollection();
      virtualNames.AddRange(m_Columns.ToArray());
      return virtualNames;
    }

    AutoCompleteSolutionColumn IAutoCompletionDisplayInfo.GetColumn(string virtualColumnName)
    {
      AutoCompleteSolutionColumn column;
      if (m_ColumnInfo.TryGetValue(virtualColumnName, out column))
      {
        return column;
      }
      // An unknown name yields null here and in GetRealAttributeName rather than an exception.
      return null;
    }

    string IAutoCompletionDisplayInfo.GetRealAttributeName(string virtualColumnName)
    {
      AutoCompleteSolutionColumn column;
      if (m_ColumnInfo.TryGetValue(virtualColumnName, out column))
      {
        return column.ColumnName;
      }
      return null;
    }

    #endregion

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
      return m_ColumnInfo.GetEnumerator();
    }

    #endregion

    /// <summary>
    /// The given name serves as both the constructor name and the header text.
    /// </summary>
    private static AutoCompleteSolutionColumn CreateColumn(AutoCompleteSolutionColumnType type, string name, int width)
    {
      return new AutoCompleteSolutionColumn(name, type)
      {
        ColumnWidth = width,
        ColumnHeaderName = name
      };
    }
  }
}
