/*
 * Performs find-and-replace on plain strings: Replace rewrites one occurrence at a given position,
 * and ReplaceAll rewrites every occurrence. ReplaceAll picks ordinal string replacement, a
 * case-insensitive IndexOf loop, or a word-boundary regex, depending on matchCase and
 * wholeWordOnly. ReplaceAll resets and then sets the static NumberOfItemsReplaced for callers to
 * read afterwards, while Replace leaves it untouched. The search direction changes only what the
 * out parameter reports, not the resulting text.
 */
namespace Siemens.Welrator.PlcLanguages.FwData
{
  using System;
  using System.Text;
  using System.Text.RegularExpressions;

  public static class FindReplaceStringHelper
  {

    /// <summary>
    /// Shared by every caller because it is static; ReplaceAll sets it to 0 on entry and then to
    /// the number of replacements that changed the text.
    /// </summary>
    public static int NumberOfItemsReplaced
    {
      get;
      private set;
    }


    /// <summary>
    /// start plus searchText.Length must not exceed originalText.Length, otherwise both paths throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string Replace(int start, string originalText, string searchText, string replaceText, bool matchCase)
    {
      StringBuilder searchTextRebuild;
      // Restricting StringBuilder.Replace to a window exactly as long as searchText means it
      // replaces only when the window holds searchText exactly; otherwise the text comes back
      // unchanged.
      if (matchCase)
        searchTextRebuild = new StringBuilder(originalText).Replace(searchText, replaceText, start, searchText.Length);
      else
      {
        // Example: originalText "xABy", start 1, searchText "ab", replaceText "Q" gives subText
        // "AB", postText "y" and the result "xQy".
        string subText = originalText.Substring(start, searchText.Length);
        string postText = string.Empty;
        int indexOfPostText = start + searchText.Length;
        if (indexOfPostText < originalText.Length)
          postText = originalText.Substring(indexOfPostText, originalText.Length - indexOfPostText);

        string subTextRebuild = subText;
        int startOfReplace = 0;

        // subText is as long as searchText, so a match can only be found at offset 0.
        startOfReplace = subText.IndexOf(searchText, startOfReplace, subText.Length - startOfReplace, GetComparison(matchCase));
        if (startOfReplace != -1)
          subTextRebuild = subText.Substring(0, startOfReplace) + replaceText + subText.Substring(startOfReplace + searchText.Length);
        
        searchTextRebuild = new StringBuilder();
        searchTextRebuild.Append(originalText.Substring(0, start));
        searchTextRebuild.Append(subTextRebuild);
        searchTextRebuild.Append(postText);
      }
      return searchTextRebuild.ToString();
    }

    /// <summary>
    /// On the Down paths, lastIndexOfReplacedText is the start of the last replacement made by the
    /// case-insensitive loop, or -1 when that loop finds nothing or a matchCase or wholeWordOnly
    /// path runs; on every Up path it ends as 0.
    /// </summary>
    public static string ReplaceAll(
      string originalText, 
      BlockEditorFrame.FindReplaceEventArgs.SearchDirection searchDirection, 
      string searchText, 
      string replaceText, 
      bool matchCase,
      out int lastIndexOfReplacedText,
      bool wholeWordOnly = false)
    {
      lastIndexOfReplacedText = -1;
      NumberOfItemsReplaced = 0;

      if (searchDirection == BlockEditorFrame.FindReplaceEventArgs.SearchDirection.Down)
      {
        if (matchCase)
        {
          if (wholeWordOnly)
          {
            var replaceString = ReplaceWholeWord(originalText, searchText, replaceText, RegexOptions.None);
            // The count is taken only when the result differs from the input, so replacing a word
            // with itself leaves it at 0.
            ValidateAndIncrementNumberofItemsReplacedForFilterCases(replaceString, originalText, searchText, matchCase, wholeWordOnly);
            return replaceString;
          }

          var replaceCaseSensitiveString = originalText.Replace(searchText, replaceText);
          ValidateAndIncrementNumberofItemsReplacedForFilterCases(replaceCaseSensitiveString, originalText, searchText, matchCase, wholeWordOnly);
          return replaceCaseSensitiveString;
        }

        if (wholeWordOnly)
        {
          var replaceString = ReplaceWholeWord(originalText, searchText, replaceText, RegexOptions.IgnoreCase);
          ValidateAndIncrementNumberofItemsReplacedForFilterCases(replaceString, originalText, searchText, matchCase, wholeWordOnly);
          return replaceString;
        }

        // index resumes after the inserted text, so replacements are never searched again.
        // Example: "aXa", "a" to "bb": hits at 0 and 3 give "bbXbb", the last index is 3 and the
        // count is 2.
        var index = 0;
        string compareText;
        while (true)
        {
          // Keeps the text before this step so the counter skips replacements that change nothing,
          // such as "a" replaced by "A" in "A".
          compareText = originalText;
          index = originalText.IndexOf(searchText, index, GetComparison(matchCase));
          if (index != -1)
          {
            originalText = originalText.Substring(0, index) + replaceText + originalText.Substring(index + searchText.Length);
            lastIndexOfReplacedText = index;
            index += replaceText.Length;
            ValidateAndIncrementNumberofItemsReplaced(originalText, compareText);
          }
          else
            return originalText;
        }
      }

      if (matchCase)
      {
        if (wholeWordOnly)
        {
          var replaceString = ReplaceWholeWord(originalText, searchText, replaceText, RegexOptions.None);
          lastIndexOfReplacedText = 0;
          ValidateAndIncrementNumberofItemsReplacedForFilterCases(replaceString, originalText, searchText, matchCase, wholeWordOnly);
          return replaceString;
        }

        var replaceCaseSensitiveString = originalText.Replace(searchText, replaceText);
        lastIndexOfReplacedText = 0;
        ValidateAndIncrementNumberofItemsReplacedForFilterCases(replaceCaseSensitiveString, originalText, searchText, matchCase, wholeWordOnly);
        return replaceCaseSensitiveString;
      }
      
      if (wholeWordOnly)
      {
        var replaceString = ReplaceWholeWord(originalText, searchText, replaceText, RegexOptions.IgnoreCase);
        lastIndexOfReplacedText = 0;
        ValidateAndIncrementNumberofItemsReplacedForFilterCases(replaceString, originalText, searchText, matchCase, wholeWordOnly);
        return replaceString;
      }

      {
        int index = 0;
        string compareText;
        while (true)
        {
          compareText = originalText;
          index = originalText.IndexOf(searchText, index, GetComparison(matchCase));
          if (index != -1)
          {
            originalText = originalText.Substring(0, index) + replaceText + originalText.Substring(index + searchText.Length);
            lastIndexOfReplacedText = index;
            index += replaceText.Length;
            ValidateAndIncrementNumberofItemsReplaced(originalText, compareText);
          }
          else
          {
            lastIndexOfReplacedText = 0;
            return originalText;
          }
        }
      }
    }

    private static void ValidateAndIncrementNumberofItemsReplaced(string replaceString, string originalText)
    {
      if (replaceString != originalText)
      {
        NumberOfItemsReplaced++;
      }
    }

    /// <summary>
    /// Counts matches in the original text, using the same escaping, \b boundaries and case option
    /// as the replacement.
    /// </summary>
    private static void ValidateAndIncrementNumberofItemsReplacedForFilterCases(string replaceString, string originalText, string searchText, bool matchCase, bool wholeWord)
    {
      if (replaceString != originalText)
      {
        NumberOfItemsReplaced = CountStringOccurrences(originalText, searchText, matchCase, wholeWord);
      }
    }
   
    private static int CountStringOccurrences(string originalText, string searchText, bool matchCase, bool wholeWord)
    {
      // Escaping makes metacharacters literal, so "a.b" matches "a.b" but not "axb".
      searchText = Regex.Escape(searchText);
      if (wholeWord)
      {
        searchText = string.Format(@"\b{0}\b", searchText);
      }

      RegexOptions compareOption = matchCase == true ? RegexOptions.None : RegexOptions.IgnoreCase;

      return Regex.Matches(originalText, searchText, compareOption).Count;
    }

    /// <summary>
    /// Always searches Down; its parameter order puts wholeWordOnly before matchCase, and matchCase
    /// defaults to false.
    /// </summary>
    public static string ReplaceAll(
      string originalText, 
      string searchText, 
      string replaceText, 
      out int lastIndexOfReplacedText, 
      bool wholeWordOnly = false,
      bool matchCase = false)
    {
      return ReplaceAll(originalText, BlockEditorFrame.FindReplaceEventArgs.SearchDirection.Down, searchText, replaceText, matchCase, out lastIndexOfReplacedText, wholeWordOnly);
    }

    private static StringComparison GetComparison(bool matchCase)
    {
      if (matchCase)
        return StringComparison.Ordinal;
      else
        return StringComparison.OrdinalIgnoreCase; 
    }

    /// <summary>
    /// replace is inserted as it is, like in the plain string paths, so sequences such as $0 are
    /// not expanded.
    /// </summary>
    private static string ReplaceWholeWord(string value, string search, string replace, RegexOptions regexOptions)
    {
      // \b anchors the search at word boundaries, so "cat" matches in "a cat" but not in
      // "category".
      string searchString = string.Format(@"\b{0}\b", Regex.Escape(search));
      return Regex.Replace(value, searchString, replace.Replace("$", "$$"), regexOptions);
    }
  }
}
