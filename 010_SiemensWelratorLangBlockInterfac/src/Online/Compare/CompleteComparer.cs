using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Common;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor.Compare;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using Siemens.Welrator.Lang.Block.Net.Load;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using System.Collections;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
  /// <summary>
  /// Class to compare two block interfaces for offline online comparison.
  /// Difference to BlockCompare:
  /// - comparison ignores the name. Just the datatype is regarded.
  /// - Optionally start values may be checked.
  /// </summary>
  internal static class CompleteComparer
  {
    #region Data Block
    /// <summary>
    /// Matches the members of source and target by their names.
    /// The members without a match are returned as edit scripts.
    /// </summary>
    /// <param name="comparisonOptions">Options for the comparison.</param>
    /// <param name="source">Source member list.</param>
    /// <param name="target">Target member list.</param>
    /// <param name="matchedItems">Matched items.</param>
    /// <param name="stopOnFirstDifference">flag indicating if the comparison should stop
    /// at the first difference</param>
    /// <param name="feedbackContext">Feedback context.</param>
    /// <returns>Edit script.</returns>
    public static IList<IEditScript> FindMatchingParts(NameObjectCollection comparisonOptions, IMemberList source, IMemberList target, out IDictionary<IMember, IMember> matchedItems, bool stopOnFirstDifference, IFeedbackContext feedbackContext)
    {
      matchedItems = new Dictionary<IMember, IMember>();
      // Returns null, not an empty list, when both lists are empty. Callers must handle both
      // cases.
      if (source.Count == 0 && target.Count == 0)
      {
        return null;
      }
      List<IEditScript> differenceList = new List<IEditScript>();
      // The working copy shrinks as members match, so each source member can match only one
      // target.
      List<IMember> sourceMembers = new List<IMember>(source);

      for (int i = 0; i < target.Count; i++)
      {
        IMember rItem = target[i];
        IMember lItem = null;
        foreach (IMember item in sourceMembers)
        {
          // Names are matched with ordinal, case-sensitive equality. For duplicate names, the
          // first one still unmatched is taken.
          if (item.Name.Equals(rItem.Name))
          {
            lItem = item;
            // Throws if the same source member object appears twice, because it would be added as
            // a key again.
            matchedItems.Add(lItem, rItem);
            sourceMembers.Remove(item);
            break;
          }
        }

        if (lItem == null)
        {
          InterfaceItemComparison rItemComparison = new InterfaceItemComparison(rItem, comparisonOptions, CultureInfo.InvariantCulture);
          // The index is the target position of the inserted member.
          EditScript scriptEntry = new EditScript(rItemComparison, i, EditReason.Inserted, feedbackContext);
          differenceList.Add(scriptEntry);
          if (stopOnFirstDifference) return differenceList;
        }
      }

      // If there is first difference based on the sequence of members in source and target then DONOT navigate through other members in source 
      // to find first difference. In other words, find-method stops at the first difference where as find-diff continues 
      // until it finds first (least number of diffs) (sequence of matching members in source and target) and then reports
      // the diff.
      for (int i = 0; i < sourceMembers.Count; i++)
      {
        IMember sourceMember = sourceMembers[i];
        InterfaceItemComparison item = new InterfaceItemComparison(sourceMember, comparisonOptions, CultureInfo.InvariantCulture);
        // The index here is the position in the list of unmatched members, not the member's
        // position in the source.
        EditScript scriptEntry = new EditScript(item, i, EditReason.Deleted, feedbackContext);
        differenceList.Add(scriptEntry);
        if (stopOnFirstDifference) return differenceList;
      }

      return differenceList;
    }

    /// <summary>
    /// Find matched items into block's interface for ClassicOnline.
    /// </summary>
    /// <param name="comparisonOptions">Options for the comparison.</param>
    /// <param name="source">Source member list.</param>
    /// <param name="target">Target member list.</param>
    /// <param name="matchedItems">Matched items.</param>
    /// <param name="stopOnFirstDifference">flag indicating if the comparison should stop
    /// at the first difference</param>
    /// <param name="feedbackContext">Feedback context.</param>
    public static List<IEditScript> FindMatchingPartsClassicOnline(NameObjectCollection comparisonOptions, IMemberList source, IMemberList target, out IDictionary<IMember, IMember> matchedItems, bool stopOnFirstDifference, IFeedbackContext feedbackContext)
    {
      matchedItems = new Dictionary<IMember, IMember>();

      if (source.Count == 0 && target.Count == 0)
      {
        return null;
      }
      List<IEditScript> differenceList = new List<IEditScript>();
      List<IMember> sourceMembers = new List<IMember>(source);

      for (int i = 0; i < target.Count; i++)
      {
        IMember rItem = target[i];
        IMember lItem = null;
        if (sourceMembers.Count > 0)
        {
          // Classic online matches by position only. The n-th target pairs with the n-th source,
          // whatever the names are.
          lItem = sourceMembers[0];
          matchedItems.Add(lItem, rItem);
          sourceMembers.Remove(lItem);
        }
        else
        {
          InterfaceItemComparison rItemComparison = new InterfaceItemComparison(rItem, comparisonOptions, CultureInfo.InvariantCulture);
          EditScript scriptEntry = new EditScript(rItemComparison, i, EditReason.Inserted, feedbackContext);
          differenceList.Add(scriptEntry);
          if (stopOnFirstDifference) return differenceList;
        }
      }

      // If there is first difference based on the sequence of members in source and target then DONOT navigate through other members in source 
      // to find first difference. In other words, find-method stops at the first difference where as find-diff continues 
      // until it finds first (least number of diffs) (sequence of matching members in source and target) and then reports
      // the diff.
      if (sourceMembers.Count > 0)
      {
        for (int i = 0; i < sourceMembers.Count; i++)
        {
          IMember sourceMember = sourceMembers[i];
          InterfaceItemComparison item = new InterfaceItemComparison(sourceMember, comparisonOptions, CultureInfo.InvariantCulture);
          EditScript scriptEntry = new EditScript(item, i, EditReason.Deleted, feedbackContext);
          differenceList.Add(scriptEntry);
          if (stopOnFirstDifference) return differenceList;
        }
      }

      return differenceList;
    }
    #endregion

    #region Comparison
    /// <summary>
    /// Compare two string-like values based on the init info  of the basetype of the specific value.
    /// The value of the left value can be the same as the ram value.
    /// If they are not equal the comparison is invoked again on the init value  of the corresponding basetype.
    /// </summary>
    /// <param name="leftInterfaceItemIMember">the reference of the left IMember of the corresponding value.</param>
    /// <param name="lvalue">the left value.</param>
    /// <param name="rvalue">the right value.</param>
    /// <param name="ot">The operat type of the type of the value.</param>
    /// <returns>true if they match.</returns>
    internal static bool CompareStringValues(IMember leftInterfaceItemIMember, Value lvalue, Value rvalue, TypeClass ot)
    {
      // We need both or none.
      if (lvalue == null) return rvalue == null;
      if (rvalue == null) return false;

      string leftText = lvalue.GetStringValue();
      string rightText = rvalue.GetStringValue();

      if (leftText != null && rightText != null)
      {
        if (!CompareString(leftText, rightText))
        {
          // Reached only when the texts differ. The right text is then compared with the left
          // text after both are parsed by the base type. If both are equal, the
          // values still count as matching.
          if (!CompareValueByInitInfo(leftInterfaceItemIMember, ot, rightText, leftText)) return false;
        }
      }

      // For constants, only the display texts decide. A constant on one side alone is a mismatch.
      if (lvalue.IsConstant)
        if (!rvalue.IsConstant) return false;
        else
          return CompareString((lvalue as ConstantValue).DisplayText, (rvalue as ConstantValue).DisplayText);

      return true;
    }

    /// <summary>
    /// Compare values by comparing the init values of the corresponding base type.
    /// </summary>
    /// <param name="leftInterfaceItemIMember"></param>
    /// <param name="ot"></param>
    /// <param name="rvalue"></param>
    /// <param name="lvalue"></param>
    /// <returns></returns>
    private static bool CompareValueByInitInfo(IMember leftInterfaceItemIMember, TypeClass ot, string rvalue, string lvalue = "")
    {
      // With the default empty lvalue, the left side is always the declared value of the member.
      if (lvalue.IsNullOrEmpty()) lvalue = leftInterfaceItemIMember.GetValue(ValueSource.Declaration);

      IParserUtilities parser = ValueUtilities.GetParser(Utilities.GetDeclaration(leftInterfaceItemIMember));

      // init the values
      IInitInfo linit, rinit;

      // Evaluation stops early, so the right value is parsed only when the left one parses. If
      // either parse fails, the result is false.
      return parser.InitValue(lvalue, ot, out linit)
          && parser.InitValue(rvalue, ot, out rinit)
          && linit.Equals(rinit);
    }

    /// <summary>
    /// Compare method for strings. 
    /// </summary>
    /// <param name="lvalue">The left value.</param>
    /// <param name="rvalue">The right value.</param>
    /// <returns>true if they are identical.</returns>
    internal static bool CompareString(string lvalue, string rvalue)
    {
      // Culture-aware comparison, not ordinal. Strings that differ only in ways that compare equal
      // under the invariant culture are treated as equal.
      return lvalue.Equals(rvalue, StringComparison.InvariantCulture);
    }

    /// <summary>
    /// we don't need tostring, because we required no localized string.
    /// </summary>
    private static string ListToString(IEnumerable<IMember> list)
    {
      if (list == null)
        return string.Empty;

      StringBuilder sb = new StringBuilder();
      foreach (IMember item in list)
        sb.AppendFormat("{0}:{1}\n", (int)item.Section, item.Name);

      return sb.ToString();
    }
    #endregion

    #region Offline Online comparison
    /// <summary>
    /// A stupid wrapup which converts 
    /// the interface tree into a line by line representation.
    /// The changed lines are then marked in the interface for display.
    /// </summary>
    /// <param name="comparisonOptions">Options for the comparison.</param>
    /// <param name="source">the source interface</param>
    /// <param name="target">the target interface</param>
    /// <param name="feedbackContext">Feedback context.</param>
    /// <param name="stopOnFirstDifference">flag indicating if the comparison should stop
    /// at the first difference</param>
    /// <returns>a list of changed entries.</returns>
    internal static List<IEditScript> FindOutChangedPositions(NameObjectCollection comparisonOptions,
      IMemberList source, IMemberList target, IFeedbackContext feedbackContext, bool stopOnFirstDifference
    )
    {
      // A line-based diff of the two member lists. The line indexes match the member indexes in
      // source and target.
      DiffItem[] changedLines = DiffText.DiffLines(ListToString(source), ListToString(target), false, false, false);
      PEDictionary<string, int> nameCache = new PEDictionary<string, int>();
      List<IEditScript> firstPosition = new List<IEditScript>(changedLines.Length);
      foreach (DiffItem item in changedLines)
      {
        if (item.Deleted != 0)
        {
          for (int i = 0; i < item.Deleted; i++)
          {
            // A deleted source line whose name was already seen, deleted or inserted earlier, is
            // reported as moved. The first sighting is only remembered.
            if (nameCache.ContainsKey(source[item.StartFirst + i].Name))
            {
              // The entry carries the Position conflict and is reported as Modified.
              firstPosition.Add(new EditScript(
                new InterfaceItemComparison(source[item.StartFirst + i],
                  comparisonOptions, CultureInfo.InvariantCulture) { Conflict = Reporter.ConflictType.Position }, item.StartFirst + i,
                EditReason.Modified, feedbackContext));
            }
            else
              nameCache.Add(source[item.StartFirst + i].Name, item.StartFirst + i);
          }
        }

        if (item.Inserted != 0)
        {
          for (int i = 0; i < item.Inserted; i++)
          {
            string name = target[item.StartSecond + i].Name;
            // An inserted name already seen as deleted is reported by its remembered source index,
            // as a moved member.
            if (nameCache.ContainsKey(name))
            {
              firstPosition.Add(new EditScript(
                new InterfaceItemComparison(source[nameCache[name]],
                  comparisonOptions, CultureInfo.InvariantCulture) { Conflict = Reporter.ConflictType.Position }, nameCache[name],
                EditReason.Modified, feedbackContext));
            }
            else
              nameCache.Add(target[item.StartSecond + i].Name, item.StartSecond + i);
          }
        }
        // Checked only after a whole diff block is done, so one block can add several entries
        // before the method returns.
        if (stopOnFirstDifference && firstPosition.Count > 0)
          return firstPosition;
      }
      return firstPosition;
    }
    #endregion
  }
}
