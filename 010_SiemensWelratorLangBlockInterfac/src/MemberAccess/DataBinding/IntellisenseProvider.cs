/*
 * Supplies type-name auto-completion for a member's type cell. A SetFilter call with a Request or
 * Modified reason runs ApplyFilter, which asks the declaration's IIntellisenseTypeInfoProvider for
 * matching types and stores them in four lists: plain types, named value types, UDTs and FBs.
 * Count, the indexer, the separator list and the preselect index all treat those lists as one flat
 * list in that order, so they reflect the most recent filter. A chosen solution is written back
 * through the TypeProperty, and SolutionsAvailable is raised after each refresh.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq;

  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Welrator.Lang.BlockInterface.Core.Support;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.PLInternal.BlockInterface;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  internal sealed class IntellisenseProvider : IAutoCompletionDisplayInfo, IAutoCompletionSolutionProvider,
                                               IAutoCompletionSelectedSolution, IPreselectAutoCompletionSolution,
                                               ISeparatorService, IDisposable, IServiceProvider
  {
    /// <summary>
    /// Unlike the "REF_TO " constant in IntellisenseHelper this has no trailing space, so any text
    /// starting with these six letters counts as a REF_TO input here.
    /// </summary>
    private const string s_RefToString = "REF_TO";

    /// <summary>
    /// The single virtual column maps to itself in GetColumn and GetRealAttributeName and shows
    /// proposed text.
    /// </summary>
    private static readonly StringCollection s_DisplayColumnNames = new StringCollection { "TypeName" };

    private readonly IDeclaration m_Declaration;
    private readonly TypeProperty m_TypeProperty;
    /// <summary>
    /// The four filtered lists stay null until the first ApplyFilter; every reader treats a null
    /// list as empty.
    /// </summary>
    private List<ISupportedType> m_FilteredTypes;
    /// <summary>
    /// Filter text of the previous ApplyFilter, compared with the next input to decide whether
    /// supported types are restored, and used when choosing the preselected entry.
    /// </summary>
    private string m_LastInput;
    private List<ISupportedType> m_FilteredFBs;
    private List<ISupportedType> m_FilteredUDTs;
    private List<ISupportedType> m_FilteredNamedValueTypes;
    private readonly IIntellisenseContextInfo m_IntellisenseContextInfo;
    private readonly IIntellisenseTypeInfoProvider m_IntellisenseTypeInfoProvider;

    public bool ForEmptyRow { get; }

    public IntellisenseProvider(TypeProperty typeProperty, bool asArrayType)
    {
      m_TypeProperty = typeProperty ?? throw new ArgumentNullException(nameof(typeProperty));
      m_Declaration = typeProperty.MemberContainer.Declaration;
      ForEmptyRow = typeProperty.ForEmptyRow;
      // The context is built once, so its array flag, section and nesting stay fixed for the
      // provider's lifetime.
      m_IntellisenseContextInfo = new BlockInterfaceIntellisenseContextInfo(typeProperty.MemberContainer, asArrayType, ForEmptyRow);
      m_IntellisenseTypeInfoProvider = m_Declaration.GetService<IIntellisenseTypeInfoProvider>();
    }

    #region IAutoCompletionProvider

    bool IAutoCompletionSolutionProvider.CanContainIntermediateSolution => false;

    int IAutoCompletionSolutionProvider.Count
    {
      get
      {
        // Sums the non-null lists; for example 5 types, 2 named value types, no UDTs and a null FB
        // list give 7.
        var count = 0;
        if (m_FilteredTypes != null)
        {
          count += m_FilteredTypes.Count;
        }

        if (m_FilteredNamedValueTypes != null)
        {
          count += m_FilteredNamedValueTypes.Count;
        }

        if (m_FilteredUDTs != null)
        {
          count += m_FilteredUDTs.Count;
        }

        if (m_FilteredFBs != null)
        {
          count += m_FilteredFBs.Count;
        }

        return count;
      }
    }

    void IAutoCompletionSolutionProvider.FreeResources()
    {
      // Can be ignored
    }

    IAutoCompleteSolution IAutoCompletionSolutionProvider.this[int index]
    {
      get
      {
        // diff walks the lists in flat order, subtracting each list's length; with 3 types and 2
        // named value types, index 4 becomes diff 1 and returns the second named value type.
        int diff = index;
        if (m_FilteredTypes != null)
        {
          if (diff < m_FilteredTypes.Count)
          {
            return new IntellisenseSolution(m_FilteredTypes, m_FilteredTypes[diff]);
          }

          diff -= m_FilteredTypes.Count;
        }

        if (m_FilteredNamedValueTypes != null)
        {
          if (diff < m_FilteredNamedValueTypes.Count)
          {
            return new IntellisenseSolution(m_FilteredNamedValueTypes, m_FilteredNamedValueTypes[diff]);
          }

          diff -= m_FilteredNamedValueTypes.Count;
        }

        if (m_FilteredUDTs != null)
        {
          if (diff < m_FilteredUDTs.Count)
          {
            var ut = m_FilteredUDTs[diff];
            return new IntellisenseSolution(m_FilteredUDTs, ut);
          }

          diff -= m_FilteredUDTs.Count;
        }

        if (m_FilteredFBs != null)
        {
          if (diff < m_FilteredFBs.Count)
          {
            var fb = m_FilteredFBs[diff];
            return new IntellisenseSolution(m_FilteredFBs, fb);
          }
        }

        // An index past all lists yields a solution with placeholder text instead of an exception.
        return new IntellisenseSolution("Should not be there!");
      }
    }

    event EventHandler IAutoCompletionSolutionProvider.SolutionsAvailable
    {
      add => this.SolutionsAvailable += value;
      remove => this.SolutionsAvailable -= value;
    }
    private event EventHandler SolutionsAvailable;

    void IAutoCompletionSolutionProvider.SetFilter(AutoCompletionFilterInfo filterInfo)
    {
      if (filterInfo == null)
      {
        return;
      }

      string filterText;
      // Only Request and Modified refilter; any other reason keeps the current lists and raises no
      // event.
      switch (filterInfo.FilterReason)
      {
        case AutoCompletionFilterReason.Request:
          filterText = filterInfo.FilterText;
          break;

        case AutoCompletionFilterReason.Modified:
          // On Modified, input that is not an array type or REF_TO prefix becomes an empty filter,
          // so the full list is loaded; intermediate input is kept as the filter.
          filterText = IsIntermediate(filterInfo.FilterText) ? filterInfo.FilterText : string.Empty;

          break;

        default:
          return;
      }

      ApplyFilter(filterText);
    }

    /// <summary>
    /// Null or empty text is not intermediate; text that parses as an array or starts with REF_TO
    /// is.
    /// </summary>
    private static bool IsIntermediate(string value)
    {
      if (value.IsNullOrEmpty())
      {
        return false;
      }

      if (TypeParser.ParseArray(value, out string _, out string _))
      {
        return true;
      }

      return value.StartsWith(s_RefToString, StringComparison.OrdinalIgnoreCase);
    }

    AutoCompleteSolutionColumn IAutoCompletionDisplayInfo.GetColumn(string virtualColumnName)
    {
      var column =
        new AutoCompleteSolutionColumn(virtualColumnName, AutoCompleteSolutionColumnType.ProposedText);
      return column;
    }

    string IAutoCompletionDisplayInfo.GetRealAttributeName(string virtualColumnName)
    {
      return virtualColumnName;
    }

    StringCollection IAutoCompletionDisplayInfo.GetVirtualDisplayColumnNames()
    {
      return s_DisplayColumnNames;
    }

    #endregion IAutoCompletionProvider

    #region IServiceProvider members

    /// <summary>
    /// Only these three interfaces resolve to this object; any other service type returns null.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType)
    {
      // After we supply type information for selected type we need to display a pre-selection for e.g. a BOOL or a BYTE.
      if (serviceType == typeof(IAutoCompletionDisplayInfo))
        return this;

      if (serviceType == typeof(IPreselectAutoCompletionSolution))
        return this;

      if (serviceType == typeof(ISeparatorService))
        return this;

      return null;
    }

    #endregion IServiceProvider members

    #region IAutoCompletionSelectedSolution

    /// <summary>
    /// Accepts an IAutoCompleteSolution, whose Solution is cast to string, or a raw string; a null
    /// string leaves the property unchanged, and a value of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    void IAutoCompletionSelectedSolution.SetSolution(object value)
    {
      // Set value returned from auto completion
      string strSol;
      IAutoCompleteSolution autSol = value as IAutoCompleteSolution;
      if (autSol != null)
        strSol = (string)autSol.Solution;
      else
        strSol = (string)value;

      if (strSol != null)
      {
        m_TypeProperty.PropertyValue = strSol;
      }
    }

    #endregion IAutoCompletionSelectedSolution
    #region ISeparatorService

    System.Collections.Generic.List<int> ISeparatorService.GetSeparatorList()
    {
      var result = new System.Collections.Generic.List<int>();
      // Each entry is the flat index of the last item of a non-empty group; with 3 types, 2 named
      // value types and 4 UDTs the list is 2, 4, 8.
      if (m_FilteredTypes?.Count > 0)
      {
        result.Add(m_FilteredTypes.Count - 1);
      }
      if (m_FilteredNamedValueTypes?.Count > 0)
      {
        // When an earlier group exists, its last index plus this group's count gives this group's
        // last flat index, e.g. 2 + 2 = 4.
        result.Add(result.Count > 0 ? result.Last() + m_FilteredNamedValueTypes.Count : m_FilteredNamedValueTypes.Count - 1);
      }
      if (m_FilteredUDTs?.Count > 0)
      {
        result.Add(result.Count > 0 ? result.Last() + m_FilteredUDTs.Count : m_FilteredUDTs.Count - 1);
      }
      if (m_FilteredFBs?.Count > 0)
      {
        result.Add(result.Count > 0 ? result.Last() + m_FilteredFBs.Count : m_FilteredFBs.Count - 1);
      }

      // Remove last entry from list, because after the last entry separator makes no sense
      if (result.Count > 1)
      {
        result.RemoveAt(result.Count - 1);
        return result;
      }

      return null;
    }

    #endregion
    #region IDisposable Members

    void IDisposable.Dispose()
    {
    }

    #endregion
    #region Implementation

    private void ApplyFilter(string input)
    {
      // For the empty row with FutureIndex -1 nothing is refiltered: the lists and m_LastInput
      // stay as they were and no event is raised.
      if (m_TypeProperty.FutureIndex == -1 && ForEmptyRow)
      {
        // the f...n empty row appeared!
        // we can not use the future index since the native intellisense code
        // uses the GetCell method that does not use the future index.
        return;
      }

      // Offering names as type names (the AT construct) needs both the member context and the
      // extension manager to allow it.
      var canNameBeUsedAsTypeName = IsAtConstructAllowed() && GetIsAtConstructSupportedByExtensions();
      // Must run before m_LastInput is overwritten, since it compares the previous input with the
      // new one.
      var restoreSupportedTypes = RestoreSupportedTypes(m_LastInput, input);
      m_LastInput = input;
      FilteredTypes fts = m_IntellisenseTypeInfoProvider.GetAllSupportedTypes(input, m_IntellisenseContextInfo,
        m_TypeProperty.MemberContainer, canNameBeUsedAsTypeName, restoreSupportedTypes);
      m_FilteredTypes = fts.Types;
      m_FilteredFBs = fts.FBs;
      m_FilteredUDTs = fts.UDTs;
      m_FilteredNamedValueTypes = fts.NamedValueTypes;
      // Raised only after all four lists are replaced, so handlers see a consistent Count and
      // indexer.
      SolutionsAvailable?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// True when the input stops being an array, gains or loses the REF_TO prefix, or newly becomes
    /// a REF_TO array; a null on either side, as on the first call, gives false. For example
    /// "REF_TO Int" followed by "Int" gives true.
    /// </summary>
    private bool RestoreSupportedTypes(string oldValue, string newValue)
    {
      if (oldValue == null || newValue == null)
      {
        return false;
      }

      if (TypeParser.ParseArray(oldValue, out _, out string oldInnerType) &&
          !TypeParser.ParseArray(newValue, out _, out _))
      {
        return true;
      }

      if (IsRefTo(oldValue) != IsRefTo(newValue))
      {
        return true;
      }

      if (!IsRefToArray(oldValue) && IsRefToArray(newValue))
      {
        return true;
      }

      return false;
    }

    private static bool IsRefToArray(string filter)
    {
      if (IntellisenseHelper.IsRefToArray(filter, out string _, out string _))
      {
        return true;
      }

      return false;
    }

    private bool IsRefTo(string input)
    {
      return input.StartsWith(s_RefToString, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Array types never allow it; an empty row is judged from its position and the declaration; an
    /// existing member decides for itself unless disposed.
    /// </summary>
    private bool IsAtConstructAllowed()
    {
      if (m_IntellisenseContextInfo.IsArrayType)
      {
        return false;
      }

      if (ForEmptyRow)
      {
        if (m_IntellisenseContextInfo.IsNested)
        {
          return false;
        }

        if (!BlockInterface.Utilities.AreOverlayMembersAllowed(m_Declaration))
        {
          return false;
        }

        // The first position has no member before it to overlay, so index 0 gives false.
        int theIndex = m_TypeProperty.FutureIndex;
        if (theIndex == 0)
        {
          return false;
        }

        // The member just above the row being added decides first: an overlay member or a Retain
        // member allows the construct.
        var prevMember = m_TypeProperty.MemberContainer.Children[theIndex - 1];
        if (prevMember.IsOverlayMember || prevMember.Remanence == ParameterArea.Retain)
        {
          return true;
        }

        // Without symbolic-only access, functions and UDTs allow it anywhere, function blocks only
        // in the Static section.
        if (!m_Declaration.SymbolicAccessOnly)
        {
          var theType = m_Declaration.BlockType;
          if (theType.IsFunction() || theType == BlockClass.Udt)
          {
            return true;
          }

          if (theType.IsFunctionBlockOrEquivalent() &&
              m_IntellisenseContextInfo.Section == Section.Static)
          {
            return true;
          }
        }

        return false;
      }

      {
        Member member = m_TypeProperty.Member;
        if (member.IsDisposed)
        {
          return false;
        }

        var isAtConstructPossible = member.CanOverlayOtherMember();
        return isAtConstructPossible;
      }
    }

    private bool GetIsAtConstructSupportedByExtensions()
    {
      IExtensionManager extensionManager = m_Declaration.GetExtensionManager();
      return extensionManager.GetIsAtConstructSupported();
    }

    #endregion Implementation

    #region IPreselectAutoCompletionSolution
    /// <summary>
    /// Tries the array preselection with Bool first; if that gives 0, whether from no match or a
    /// match at position 0, it tries the REF_TO preselection with Byte.
    /// </summary>
    public int Index
    {
      get
      {
        int index = GetPreSelectIndex(TypeClass.TypeArray, "Bool");
        if (index == 0)
          index = GetPreSelectIndex(TypeClass.TypeRef, "Byte");

        return index;
      }
    }

    event EventHandler IPreselectAutoCompletionSolution.IndexChanged
    {
      add { /*can be ignored */ }
      remove { /*can be ignored */ }
    }
    #endregion

    #region Helper

    private int GetPreSelectIndex(TypeClass type, string preSelectType)
    {
      // With no filtered types, 0 selects the first, and only, position.
      if (m_FilteredTypes == null || m_FilteredTypes.Count <= 0)
        return 0;

      if (type == TypeClass.TypeArray)
      {
        string arr, innerType;
        // The array search runs only when the first filtered type parses as an array; it compares
        // the first out value of ParseArray, which IntellisenseHelper names the subtype.
        if (TypeParser.ParseArray(m_FilteredTypes[0].TypeName, out arr, out innerType))
        {
          if (IsRefToArray(m_LastInput))
          {
            // After a REF_TO array input, Byte is preselected instead of Bool.
            preSelectType = "Byte";
          }

          for (var i = 0; i < m_FilteredTypes.Count; i++)
          {
            if (TypeParser.ParseArray(m_FilteredTypes[i].TypeName, out arr, out innerType)
                && arr == preSelectType)
              return i;
          }
        }
      }
      else if (type == TypeClass.TypeRef)
      {
        var preselectSolutionTypeName = Common.TypeByContextValidation.ValidTypeProvider.GetUIRepresentation(type);
        // Runs only when the first entry starts with the reference UI representation without
        // equalling it, then looks for that representation plus the preselect type by exact,
        // case-sensitive match.
        if (!m_FilteredTypes[0].TypeName.Equals(preselectSolutionTypeName, StringComparison.InvariantCultureIgnoreCase)
                && m_FilteredTypes[0].TypeName.StartsWith(preselectSolutionTypeName, StringComparison.InvariantCultureIgnoreCase))
        {
          for (var i = 0; i < m_FilteredTypes.Count; ++i)
          {
            if (m_FilteredTypes[i].TypeName == preselectSolutionTypeName + preSelectType)
              return i;
          }
        }
      }

      // 0 selects the first entry whenever no preselect type was found.
      return 0;
    }

    #endregion helper
  }
}
