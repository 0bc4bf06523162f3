/*
 * Describes a single user-defined-object column named NamedValue for the auto-complete list. Every
 * column lookup returns that column and virtual names map to themselves, which matches the
 * NamedValue property exposed by the property container.
 */
using System.Collections.Specialized;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.ViewModel.NamedValueIntellisenseSupport
{
  // Contains info about how to display solutions in an auto complete gui list.
  internal class NamedValueAutoCompleteDisplayInfo : IAutoCompletionDisplayInfo
  {
    private const string s_ColumnName = "NamedValue";

    private static readonly AutoCompleteSolutionColumn s_Column =
      new AutoCompleteSolutionColumn(s_ColumnName, AutoCompleteSolutionColumnType.UserDefinedObject);

    private static readonly StringCollection s_ColumnNames = new StringCollection {s_ColumnName};

    public StringCollection GetVirtualDisplayColumnNames()
    {
      return s_ColumnNames;
    }

    public AutoCompleteSolutionColumn GetColumn(string virtualColumnName)
    {
      // The name is ignored; any virtual column name gets the one column.
      return s_Column;
    }

    public string GetRealAttributeName(string virtualColumnName)
    {
      return virtualColumnName;
    }
  }
}
